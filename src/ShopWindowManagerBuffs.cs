/*
 * Builds a row of buff tiles in a shop window, shows the chosen buff's name, description, price
 * and currency icon, and lets the player buy it with gems or money. Start creates the tiles, hooks
 * each tile's release event to SelectedBuff and the buy button to BuyBuff, then selects the first
 * tile. SelectedBuff recomputes the price from the player's level and writes it onto selectedBuff;
 * a negative price means gems and a positive one means money. BuyBuff reads that price, takes the
 * currency, and either restarts the timer of an owned buff or adds a new BuffState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopWindowManagerBuffs : MonoBehaviour {

    public tk2dTextMesh purceGemCount;
    public tk2dTextMesh purceMoneyCount;

    public tk2dTextMesh buffName;
    public tk2dTextMesh diskription;
    public tk2dTextMesh price;
    public tk2dSprite image;

    public tk2dUIItem buy;

    public GameObject buffPref;
    public GameObject buffsContent;
    List<GameObject> buffsGO;

    Alarms alarms = new Alarms();

    public BuffInformation selectedBuff;

    public ShopWindowManagerVol2 shopManager;


    void Start() {
        MakeBuffsContent();
        for (int i = 0; i < buffsGO.Count; i++) {
            buffsGO[i].GetComponent<tk2dUIItem>().OnUpUIItem += SelectedBuff;
        }
        buy.OnClick += BuyBuff;

        // Needs at least one buff with a non-zero price, or index 0 does not exist.
        SelectedBuff(buffsGO[0].GetComponent<tk2dUIItem>());

    }


    void SelectedBuff(tk2dUIItem selBuff) {
        // Reads the id from the sixth character of the tile name, the one right after "buff_", so
        // "buff_3" gives 3; only single-digit ids are read in full.
        int id = int.Parse(selBuff.name[5].ToString());
        Debug.Log("Selected buff id = " + id);
        selectedBuff = GetBuffInfoID(id);
        image.SetSprite("buff_" + id);
        buffName.text = selectedBuff.Name;
        Debug.Log("selectedBuff.Description" + selectedBuff.Description);
        diskription.text = selectedBuff.Description;

        // The sign of the stored price picks the currency and the level sets the amount: at level
        // 3 a gem buff costs -(30 - 9) = -21, shown as 21 gems, and a money buff costs 4000 * 3 -
        // 3000 = 9000. The new value is written onto the selected entry, so it keeps its sign for
        // later selections.
        if (selectedBuff.Price < 0)
        {
            selectedBuff.Price = -(10 * PlayerInformation.SharedInformation.Level - 9);
        }
        else
        {
            selectedBuff.Price = 4000 * PlayerInformation.SharedInformation.Level - 3000;
        }        
        if (selectedBuff.Price < 0)
        {
            price.text = (-selectedBuff.Price).ToString();
            price.GetComponentInChildren<tk2dSprite>().SetSprite("gem1");
        }
        else 
        {
            price.text = selectedBuff.Price.ToString();
            price.GetComponentInChildren<tk2dSprite>().SetSprite("money1");
        }
    }

    void BuyBuff() {
        Debug.Log("buy buff id = " + selectedBuff.Id);
        // Passes only when the player can afford the price in its matching currency; a price of
        // zero fails both tests and goes to the not-enough branch.
        if (selectedBuff.Price < 0 && -selectedBuff.Price <= PlayerInformation.SharedInformation.Gem
            || selectedBuff.Price>0 && selectedBuff.Price<=PlayerInformation.SharedInformation.Money) {
            if (selectedBuff.Price < 0)
            {
                    PlayerInformation.SharedInformation.Gem -= -selectedBuff.Price;
            }
            else
            {
                PlayerInformation.SharedInformation.Money -= selectedBuff.Price;
            }
                // The currency is taken either way; an owned buff only has its start time reset,
                // while a new one gets a BuffState holding a field copy of the info and the
                // current time.
                if (!UpdateTimeIfIHaveBuff(selectedBuff.Id)) {
                    BuffState state = new BuffState();
                    state.Information = new BuffInformation();
                    Clone(state.Information, selectedBuff);
                    state.BuffTime = DateTime.Now;
                    PlayerInformation.SharedInformation.BuffStates.Add(state);
                    GA.API.Design.NewEvent("Player:BuyBuff:" + state.Information.Id);
        
                    Dictionary<string, string> annalyticsParams = new Dictionary<string, string>();
                    annalyticsParams.Add("Type", state.Information.Id.ToString());
                    
                }
            }
             else {
                // Outside the window named "BeginPlayWindow", the shop manager is asked to switch
                // to its money selection.
                if (gameObject.name != "BeginPlayWindow") {
                    shopManager.SelectMoneyType();
                }
                // Flashes the counter of the missing currency red through the Alarms coroutine.
                if (selectedBuff.Price < 0)
                {
                        StartCoroutine(alarms.NoMoney(purceGemCount.GetComponentInChildren<tk2dTextMesh>(), Color.red, 0.1f, 3));
                }                
                else StartCoroutine(alarms.NoMoney(purceMoneyCount.GetComponentInChildren<tk2dTextMesh>(), Color.red, 0.1f, 3));
                
                    
            }

        }
  

    /// <summary>
    /// Destroys any earlier tiles, then makes one per buff with a non-zero price, 10 units apart
    /// from x = -20 (-20, -10, 0, ...). The "buff_&lt;Id&gt;" name sets the tile sprite and is
    /// parsed back in SelectedBuff.
    /// </summary>
    void MakeBuffsContent() {
        if (buffsGO != null) {
            for (int i = buffsGO.Count, j = 0; j < i; j++) {
                Destroy(buffsGO[j]);
            }
        }
        buffsGO = new List<GameObject>();
        List<BuffInformation> infos = BuffInformation.Buffs.Where(b => b.Price != 0).ToList();
        for (int i = infos.Count, j=0; j < i; j++) {
            GameObject buff = Instantiate(buffPref) as GameObject;
            buff.transform.parent = buffsContent.transform;
            buff.transform.localPosition = new Vector3(-20 + (10 * buffsGO.Count), -1, 0);
            buff.name = "buff_" + infos[j].Id;
            buff.GetComponentInChildren<tk2dSlicedSprite>().SetSprite(buff.name);
            buffsGO.Add(buff);
        }

    }

    /// <summary>
    /// Returns null when no buff has that id.
    /// </summary>
    BuffInformation GetBuffInfoID(int id) {
        return BuffInformation.Buffs.FirstOrDefault(b => b.Id == id);
    }

    /// <summary>
    /// Resets BuffTime to now on the first owned state with this id, then stops; returns whether
    /// one was found.
    /// </summary>
    bool UpdateTimeIfIHaveBuff(int id) {
        bool isActive = false;
        for (int i = 0, j = PlayerInformation.SharedInformation.BuffStates.Count; !isActive && i < j; i++) {
            if (PlayerInformation.SharedInformation.BuffStates[i].Information.Id == id) {
                Debug.Log("PlayerInformation.SharedInformation.BuffStates[i].BuffTime = "+PlayerInformation.SharedInformation.BuffStates[i].BuffTime);
                PlayerInformation.SharedInformation.BuffStates[i].BuffTime = DateTime.Now;
                Debug.Log("PlayerInformation.SharedInformation.BuffStates[i].BuffTime = " + PlayerInformation.SharedInformation.BuffStates[i].BuffTime);
                isActive = true;
            }
        }
        return isActive;
    }

    /// <summary>
    /// Copies the eight listed fields from b into a.
    /// </summary>
    void Clone(BuffInformation a, BuffInformation b) {
        a.ActiveTime = b.ActiveTime;
        a.ActiveTimeString = b.ActiveTimeString;
        a.Bonus = b.Bonus;
        a.Description = b.Description;
        a.Id = b.Id;
        a.Name = b.Name;
        a.Type = b.Type;
        a.Price = b.Price;
    }
}
