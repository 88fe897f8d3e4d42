/*
 * Builds one tile for each in-app purchase entry, shows the selected entry's description and
 * image, and passes the purchase to IAPManager.PurchaseManager. Start makes the tiles, hooks their
 * release event to SelectedMoney and the button to buyMoney, then preselects the third tile, so at
 * least three entries are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.IAP;
using UnityEngine;

public class ShopWindowManagerMoney : MonoBehaviour {


    public GameObject moneyPref;
    public GameObject moneyContent;

    public tk2dTextMesh diskrtiption;
    public tk2dUIItem buy;
    public tk2dSprite image;

    List<GameObject> moneyGO;
    IAPInformation selectedMoney;

    public tk2dTextMesh moneyCount;
    public tk2dTextMesh gemsCount;

    Alarms alarms = new Alarms();

    void Start() {

        MakeMoneyContent();
        for (int i = 0; i < moneyGO.Count; i++) {
            moneyGO[i].GetComponent<tk2dUIItem>().OnUpUIItem += SelectedMoney;
        }
        buy.OnClick += buyMoney;

        SelectedMoney(moneyGO[2].GetComponent<tk2dUIItem>());

    }

    void MakeMoneyContent() {
        if (moneyGO != null) {
            for (int i = moneyGO.Count, j = 0; j < i; j++) {
                Destroy(moneyGO[j]);
            }
        }
        moneyGO = new List<GameObject>();
        
        // Tiles sit 15 units apart from x = -25 (-25, -10, 5, ...); each is named with its Id,
        // which GetInfoById later matches.
        for (int i = IAPInformation.IAPs.Length,j=0;j<i; j++) {
            GameObject money = Instantiate(moneyPref) as GameObject;
            money.transform.parent = moneyContent.transform;
            money.transform.localPosition = new Vector3(-25 + (15 * moneyGO.Count), -2, 0);
            money.name = IAPInformation.IAPs[j].Id;
            money.GetComponentInChildren<tk2dSprite>().SetSprite(IAPInformation.IAPs[j].Image);
            
            // Type 2 entries get their icon moved 3 units right and an empty label; the rest show
            // their Profit.
            if (IAPInformation.IAPs[j].Type == 2)
            {
                money.GetComponentInChildren<tk2dSprite>().transform.localPosition +=new Vector3 (3,0,0);
                money.GetComponentInChildren<tk2dTextMesh>().text = string.Empty;
            }
            else
            {
                money.GetComponentInChildren<tk2dTextMesh>().text = IAPInformation.IAPs[j].Profit.ToString();
            }

            moneyGO.Add(money);
        }
    }

   
    /// <summary>
    /// Only forwards the selected Id; no balance changes here.
    /// </summary>
    void buyMoney() {
        IAPManager.PurchaseManager.Buy(selectedMoney.Id);
    }

    void SelectedMoney(tk2dUIItem a) {
        selectedMoney = GetInfoById(a.name);
       

        // Types 0 and 1 show Profit alone, type 2 adds a fixed 1000000 after a blank line, and
        // other types leave the previous text.
        switch (selectedMoney.Type) {
            case 0:
                diskrtiption.text = "" + selectedMoney.Profit;
                break;
            case 1:
                diskrtiption.text = "" + selectedMoney.Profit;
                break;
            case 2:
                int premiumProfit = 1000000;
                diskrtiption.text = selectedMoney.Profit + "\n\n" + premiumProfit;
                break;
            default:
                break;
        }

        image.SetSprite(selectedMoney.Image);
    }

    /// <summary>
    /// Returns null when no entry has that Id.
    /// </summary>
    IAPInformation GetInfoById(string id) {
        return IAPInformation.IAPs.FirstOrDefault(i => i.Id == id);
    }
}
