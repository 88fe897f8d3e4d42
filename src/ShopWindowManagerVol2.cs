/*
 * Drives a tabbed shop screen built on tk2d UI, where four tab buttons bring one content panel and
 * one description panel to the front. The weapon tab holds one generated button per entry in
 * WeaponInformation.Weapons, and selecting one fills the new-weapon panel and makes the action
 * button unlock (gems), buy (money) or equip, with activeWeaponStatus recording which.
 * ClickActiveWeapon acts on that status and then rebuilds the buttons. Owned weapons are
 * WeaponState entries in PlayerInformation.SharedInformation.WeaponStates, and Update redraws the
 * current-weapon panel whenever CurrentWeapon is replaced. Failed purchases switch to the money
 * tab and flash a counter red.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.IAP;
using UnityEngine;

public class ShopWindowManagerVol2 : MonoBehaviour
{
    //Money
    public tk2dTextMesh purceMoneyCount;
    public tk2dTextMesh purceGemCount;

    //WeaponSum
    //Curent
    public tk2dTextMesh cWDamage;
    public tk2dTextMesh cWSpeed;
    public tk2dTextMesh cWCrit;
    public tk2dTextMesh cWAccuracy;
    public GameObject cWImage;
    public tk2dTextMesh cWUpgradePrice;

    //New
    public tk2dTextMesh nWDamage;
    public tk2dTextMesh nWSpeed;
    public tk2dTextMesh nWCrit;
    public tk2dTextMesh nWAccuracy;
    public GameObject nWImage;
    public tk2dTextMesh nWUpgradePrice;

    //actions
    public tk2dUIItem activeWeapon;
    public tk2dTextMesh price;
    public tk2dTextMesh disk;

    public tk2dUIItem nWUpgrade;
    public tk2dUIItem cWUpgrade;

    public tk2dUIItem weaponButton;
    public tk2dUIItem personalButton;
    public tk2dUIItem buffsButton;
    public tk2dUIItem moneyButton;

    public GameObject weaponContent;
    public GameObject personalContent;
    public GameObject buffsContent;
    public GameObject moneyContent;
    /// <summary>
    /// Panel now in front; ShowContent uses it to find which tab button to turn back to green.
    /// </summary>
    private GameObject currentContent;

    public GameObject weaponDiskription;
    public GameObject personalDiskription;
    public GameObject buffsDiskription;
    public GameObject moneyDiskription;
    /// <summary>
    /// Description panel now in front, swapped the same way as currentContent.
    /// </summary>
    private GameObject currentDiskription;

    public GameObject weaponPref;
    public tk2dUIScrollableArea area;
    /// <summary>
    /// Generated weapon buttons in catalogue order; MakeWeaponContent destroys and rebuilds them.
    /// </summary>
    private List<GameObject> weaponsGO;
    private List<GameObject> buffsGO;
    /// <summary>
    /// Last CurrentWeapon drawn by Update, compared by reference, so any newly assigned object
    /// triggers a redraw.
    /// </summary>
    private WeaponInformation curentWeapon;
    /// <summary>
    /// Weapon last shown in the new-weapon panel: the owned level's info when a WeaponState exists,
    /// otherwise the catalogue entry.
    /// </summary>
    private WeaponInformation selectedWeapon;

    private Alarms alarms;

    /// <summary>
    /// 0 = unlock with gems, 1 = buy with money, 2 = equip. UpdateWeaponContent sets it, and
    /// ClickActiveWeapon and ClickNWUpgrade read it.
    /// </summary>
    private int activeWeaponStatus;

    // Use this for initialization

    void Start()
    {
        alarms = new Alarms();
        // Cleared so the first Update redraws the current-weapon panel whenever a current weapon
        // is set.
        curentWeapon = null;

        // Must run before the weaponsGO[0] read below; an empty catalogue leaves the list empty
        // and that read throws.
        MakeWeaponContent();
        weaponButton.OnClick += SelectWeaponType;
        personalButton.OnClick += SelectPersonalType;
        buffsButton.OnClick += SelectBuffsType;
        moneyButton.OnClick += SelectMoneyType;
        activeWeapon.OnClick += ClickActiveWeapon;
        cWUpgrade.OnClick += ClickCWUpgrade;
        nWUpgrade.OnClick += ClickNWUpgrade;

        // Fills the new-weapon panel with the first catalogue weapon.
        SelectedWeapon (weaponsGO[0].GetComponent<tk2dUIItem>());
        // currentContent is still null here, so ShowContent resets no button and only brings the
        // weapon panel forward.
        SelectWeaponType();
        
        Debug.Log ("cur  = " + PlayerInformation.SharedInformation.CurrentWeapon.Id);

    }

    void Update()
    {

        // Runs only when the CurrentWeapon reference changes, as after equip or upgrade.
        if (curentWeapon != PlayerInformation.SharedInformation.CurrentWeapon) {
            curentWeapon = PlayerInformation.SharedInformation.CurrentWeapon;
            // Requires a WeaponState for the equipped Id; that state's current level supplies
            // every figure shown.
            WeaponState weaponState = GetWeaponStateIfIHave (curentWeapon.Id); 
            WeaponInformation w = weaponState.GetLevelInformation (weaponState.Level);



            cWAccuracy.text = w.Accuracy.ToString ("F2");
            cWCrit.text = w.CriticalHitDamage.ToString ("F1");
            cWDamage.text = w.Damage.ToString ("F1");
            // Speed is shown inverted: a Speed of 0.25 displays as "4.0".
            cWSpeed.text = (1.0f / w.Speed).ToString ("F1");

            cWUpgradePrice.text = w.UpgradePrice.ToString ();

            // Weapon sprite names are "w" plus the Id, e.g. Id 3 gives "w3"; MakeWeaponContent
            // follows the same rule.
            cWImage.GetComponentInChildren<tk2dSprite> ().SetSprite ("w" + w.Id.ToString ());
          
        }
    }
    public void SelectWeaponType()
    {
        // Scroll length scales with entry count: 10 per weapon, 7 per buff, 10.5 per IAP, and 0
        // for the personal tab.
        area.ContentLength = WeaponInformation.Weapons.Length * 10;
        ShowContent(weaponContent, weaponDiskription);
        // ShowContent runs first, so re-clicking the open tab turns it green there and blue again
        // here.
        weaponButton.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("but-blue-shop");
        weaponButton.GetComponentInChildren<tk2dTextMesh>().color = new Color(20.0f / 255.0f, 79.0f / 255.0f, 96.0f / 255.0f);
        // Commit pushes the changed colour to the text mesh.
        weaponButton.GetComponentInChildren<tk2dTextMesh>().Commit();
    }
    public void SelectPersonalType()
    {
        area.ContentLength = 0;
        ShowContent(personalContent, personalDiskription);
        personalButton.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("but-blue-shop");
        personalButton.GetComponentInChildren<tk2dTextMesh>().color = new Color(20.0f / 255.0f, 79.0f / 255.0f, 96.0f / 255.0f);
        personalButton.GetComponentInChildren<tk2dTextMesh>().Commit();
    }
    private void SelectBuffsType()
    {
        area.ContentLength = BuffInformation.Buffs.Length * 7;
        ShowContent(buffsContent, buffsDiskription);
        buffsButton.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("but-blue-shop");
        buffsButton.GetComponentInChildren<tk2dTextMesh>().color = new Color(20.0f / 255.0f, 79.0f / 255.0f, 96.0f / 255.0f);
        buffsButton.GetComponentInChildren<tk2dTextMesh>().Commit();
    }
    public void SelectMoneyType()
    {
        area.ContentLength = 10.5f * IAPInformation.IAPs.Length;

        ShowContent(moneyContent, moneyDiskription);
        moneyButton.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("but-blue-shop");
        moneyButton.GetComponentInChildren<tk2dTextMesh>().color = new Color(20.0f / 255.0f, 79.0f / 255.0f, 96.0f / 255.0f);
        moneyButton.GetComponentInChildren<tk2dTextMesh>().Commit();
    }

    public void SelectedWeapon(tk2dUIItem u)
    {
        // Button names are the weapon Ids set in MakeWeaponContent; a non-numeric name makes
        // int.Parse throw FormatException.
        int id = int.Parse(u.name);
        UpdateWeaponContent(id);
    }

    private void UpdateWeaponContent(int id)
    {
        // Owned weapons resolve to their current level's info, and unowned ones fall back to the
        // catalogue, or to null for an Id in neither.
        WeaponInformation w = GetWeaponIfIHave (id);
        if (w == null)
            w = GetWeaponThihID(id);
        selectedWeapon = w;

        Debug.Log ("selected weapon id = " + selectedWeapon.Id);

        WeaponState weaponState = GetWeaponStateIfIHave (w.Id);
        // t holds the displayed stats, and w drives the lock and price checks below.
        WeaponInformation t = w;

        if (weaponState != null) {
            t = weaponState.GetLevelInformation (weaponState.Level);
        }

        // Red means not better than the equipped weapon and blue means better. Speed uses >=
        // because a lower Speed shows as a higher rate.
        if (PlayerInformation.SharedInformation.CurrentWeapon != null) {
            if (t.Accuracy <= PlayerInformation.SharedInformation.CurrentWeapon.Accuracy) {              
                nWAccuracy.color = Color.red;       
            } else {                
                nWAccuracy.color = Color.blue;
            }
            if (t.CriticalHitDamage <= PlayerInformation.SharedInformation.CurrentWeapon.CriticalHitDamage) {                
                nWCrit.color = Color.red;             
            } else {                
                nWCrit.color = Color.blue;
            }
            if (t.Damage <= PlayerInformation.SharedInformation.CurrentWeapon.Damage) {
                nWDamage.color = Color.red;
                
            } else {
                nWDamage.color = Color.blue;
            }
            if (t.Speed >= PlayerInformation.SharedInformation.CurrentWeapon.Speed) {              
                nWSpeed.color = Color.red;            
            } else {
                nWSpeed.color = Color.blue;
            }
        }

        nWAccuracy.text = t.Accuracy.ToString("F2");
        nWCrit.text = t.CriticalHitDamage.ToString("F1");
        nWDamage.text = t.Damage.ToString("F1");
        nWSpeed.text = (1.0f / t.Speed).ToString("F1");
        
        nWUpgradePrice.text = t.UpgradePrice.ToString();

        //Avialeble

        tk2dSprite[] s = nWImage.GetComponentsInChildren<tk2dSprite>();
        // The status badge child; the branches below call SetSprite on it, so the prefab needs a
        // child named "AvialebleGrafic".
        tk2dSprite grafic = null;
        for (int y = 0; y < s.Length; y++)
        {
            if (s[y].gameObject.name == "AvialebleGrafic")
            {
                grafic = s[y];
            }
            if (s[y].gameObject.name == "ButtonGraphic")
            {
                s[y].SetSprite("w" + selectedWeapon.Id);
            }
        }

        // Having a WeaponState means unlocked: one that is not yet Available offers buy (1), and
        // an Available one offers equip (2).
        if (IsUnlock (w)) {
        
            if (UnlockAndNotBuyed(w)) {
                activeWeapon.GetComponentInChildren<tk2dTextMesh>().text = LanguageManager.GetText("_buy");
                activeWeaponStatus = 1;
                disk.gameObject.SetActive(false);
                price.gameObject.SetActive(true);
                price.text = w.Price.ToString();
                price.Commit();
                grafic.SetSprite("Avial");
            

            } else {
                activeWeapon.GetComponentInChildren<tk2dTextMesh>().text = LanguageManager.GetText("_equip");
                activeWeaponStatus = 2;
                disk.gameObject.SetActive(false);
                price.gameObject.SetActive(false);
                grafic.SetSprite("Equip");
            }
        

        } else if (w.RequiredLevel > PlayerInformation.SharedInformation.Level) {
            activeWeapon.GetComponentInChildren<tk2dTextMesh>().text = LanguageManager.GetText("_unlock");
            activeWeaponStatus = 0;
            disk.gameObject.SetActive(true);
            price.gameObject.SetActive(false);   
            tk2dTextMesh[] tmp = disk.GetComponentsInChildren<tk2dTextMesh>();
            
            for (int j = 0; j < tmp.Length; j++) {
                if (tmp[j].name.Equals("Num"))
                    tmp[j].text = w.RequiredLevel.ToString();
                if (tmp[j].name.Equals("NumGem"))
                    tmp[j].text = w.UnlockPrice.ToString();
            }
            grafic.SetSprite("Lock");
        } else {
            activeWeapon.GetComponentInChildren<tk2dTextMesh>().text = LanguageManager.GetText("_buy");
            activeWeaponStatus = 1;
            disk.gameObject.SetActive(false);
            price.gameObject.SetActive(true);
            price.text = w.Price.ToString();
            grafic.SetSprite("Avial");

        }

    }

    /// <summary>
    /// Panels swap by depth, not activation: the shown one moves to z = -2, the previous one to z =
    /// 418, and the scroll area is pointed at the new one.
    /// </summary>
    private void ShowContent(GameObject content, GameObject diskription)
    {
        //Hide current
        if (currentContent != null)
        {
            Debug.Log("Curent = " + currentContent.ToString());
            // Maps the previous panel back to its tab button by name, defaulting to the weapon
            // button, then paints it green with green text.
            tk2dUIItem button = weaponButton;
            if(currentContent.name.Equals(weaponContent.name))
            {
                button = weaponButton;
            }
            if (currentContent.name == personalContent.name)
            {
                button = personalButton;
            }

            if (currentContent.name == moneyContent.name)
            {
                button = moneyButton;
            }
            if (currentContent.name == buffsContent.name)
            {
                button = buffsButton;
            }
            button.GetComponentInChildren<tk2dSlicedSprite>().SetSprite("but-green-shop");
            Debug.Log("button.GetComponentInChildren<tk2dTextMesh>().color" + button.GetComponentInChildren<tk2dTextMesh>().color);
            button.GetComponentInChildren<tk2dTextMesh>().color = new Color((24.0f / 255.0f), (96.0f / 255.0f), 16.0f / 255.0f);
            button.GetComponentInChildren<tk2dTextMesh>().Commit();
            currentContent.transform.localPosition = new Vector3(0, 0, 418.0f);
        }
        content.transform.localPosition = new Vector3(0, 0, -2.0f);
        currentContent = content;
        // Callers set area.ContentLength before calling, so the length matches this panel.
        area.contentContainer = content;

        //diskription
        if (currentDiskription)
        {
            // Unity's object test is false for null and for destroyed objects, so the first call
            // skips this.
            currentDiskription.transform.localPosition = new Vector3(0, 0, 418.0f);
        }
        diskription.transform.localPosition = new Vector3(0, 0, -2.0f);
        currentDiskription = diskription;

    }

    private void ClickActiveWeapon()
    {

        // Acts on the status from the last UpdateWeaponContent call; afterwards the buttons and
        // panel are rebuilt whatever the outcome.
        switch (activeWeaponStatus)
        {
            case 0://unlock

                // Unlocking spends gems and adds a Level 0 state that is not Available, so the
                // weapon then offers buy.
                if(PlayerInformation.SharedInformation.Gem>=selectedWeapon.UnlockPrice){
                    PlayerInformation.SharedInformation.Gem -= selectedWeapon.UnlockPrice;

                    //Analytics
                    GA.API.Design.NewEvent("Player:UnlockWeapon:" + selectedWeapon.Name);
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("Type", selectedWeapon.Name);

                    WeaponState ws = new WeaponState ();
                    ws.Information = new WeaponInformation ();
                    // Gives the state its own WeaponInformation copy instead of the shared
                    // catalogue object.
                    Clone (ws.Information, selectedWeapon);
                    ws.Available = false;
                    ws.Level = 0; 

                    PlayerInformation.SharedInformation.WeaponStates.Add (ws);
                }else{
                    // Too few gems: open the money tab and flash the gem counter red.
                    SelectMoneyType();
                    StartCoroutine(alarms.NoMoney(purceGemCount.GetComponentInChildren<tk2dTextMesh>(),Color.red,0.1f,3));
                }


                break;
            case 1://buy

                if(PlayerInformation.SharedInformation.Money>=selectedWeapon.Price){
                    PlayerInformation.SharedInformation.Money -= selectedWeapon.Price;
                    //Analytics
                    GA.API.Design.NewEvent("Player:BuyWeapon:" + selectedWeapon.Name);
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("Type", selectedWeapon.Name);

                    // Buying a weapon that was unlocked flips its state to Available, and buying
                    // one that never had a state creates it already Available.
                    WeaponState ws = GetWeaponStateIfIHave(selectedWeapon.Id);
                    if (ws != null)
                    {
                        ws.Available = true;
                    }
                    else
                    {

                        WeaponState weaponState = new WeaponState ();
                        weaponState.Information = new WeaponInformation ();
                        Clone (weaponState.Information, selectedWeapon);
                        weaponState.Available = true;
                        weaponState.Level = 0;
                        PlayerInformation.SharedInformation.WeaponStates.Add(weaponState);

                    }
                }else{

                    SelectMoneyType();
                    StartCoroutine(alarms.NoMoney(purceMoneyCount.GetComponentInChildren<tk2dTextMesh>(),Color.red,0.1f,3));
                }
                break;
            case 2://equip


                // Status 2 is set only when a WeaponState exists for the selected Id; the new
                // CurrentWeapon reference makes Update redraw.
                WeaponState wsl = GetWeaponStateIfIHave(selectedWeapon.Id);
                PlayerInformation.SharedInformation.CurrentWeapon = wsl.GetLevelInformation(wsl.Level);
                break;
            
            default:
                break;
        }

        MakeWeaponContent();
        UpdateWeaponContent (selectedWeapon.Id);
    }
    private void ClickCWUpgrade()
    {
        // Upgrades the equipped weapon, not the selected one, and needs its WeaponState to exist.
        if (PlayerInformation.SharedInformation.CurrentWeapon != null)
        {
            WeaponState ws = GetWeaponStateIfIHave(PlayerInformation.SharedInformation.CurrentWeapon.Id);
            // wi (read before Level is incremented) gives the price; CurrentWeapon becomes the new
            // level's object, so Update redraws because that reference differs.
            WeaponInformation wi = ws.GetLevelInformation(ws.Level);

            if (PlayerInformation.SharedInformation.Money >= wi.UpgradePrice)
            {
                PlayerInformation.SharedInformation.Money -= wi.UpgradePrice;
                ws.Level ++;
                // CurrentWeapon still holds the pre-upgrade level here, so UpdateWeaponContent's
                // red/blue comparison uses the old stats.
                UpdateWeaponContent(     selectedWeapon.Id);
                PlayerInformation.SharedInformation.CurrentWeapon = ws.GetLevelInformation(ws.Level);

                //Analytics
                GA.API.Design.NewEvent("Player:UpgradeWeapon:" + PlayerInformation.SharedInformation.CurrentWeapon.Name + ":" + ws.Level);
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("Type", PlayerInformation.SharedInformation.CurrentWeapon.Name);
                param.Add("Level", ws.Level.ToString());
            }
            else
            {
                SelectMoneyType();
                StartCoroutine(alarms.NoMoney(purceMoneyCount.GetComponentInChildren<tk2dTextMesh>(), Color.red, 0.1f, 3));
            }
        }
    }

    private void ClickNWUpgrade()
    {
        // Only a selection in equip status, owned and Available, can be upgraded; otherwise the
        // action button flashes red.
        if (selectedWeapon != null && activeWeaponStatus == 2)
        {
            WeaponState ws = GetWeaponStateIfIHave (selectedWeapon.Id);
            WeaponInformation wi = ws.GetLevelInformation (ws.Level);
            
            if (PlayerInformation.SharedInformation.Money >= wi.UpgradePrice)
            {
                PlayerInformation.SharedInformation.Money -= wi.UpgradePrice;
                ws.Level ++;
                UpdateWeaponContent (selectedWeapon.Id);
                // CurrentWeapon is replaced only when the upgraded weapon is the equipped one,
                // which triggers Update's redraw.
                if (PlayerInformation.SharedInformation.CurrentWeapon.Id == selectedWeapon.Id)
                {
                    PlayerInformation.SharedInformation.CurrentWeapon = ws.GetLevelInformation(ws.Level);
                }
                print("NORM");

                //Analytics
                GA.API.Design.NewEvent("Player:UpgradeWeapon:" + selectedWeapon.Name + ":" + ws.Level);
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("Type", selectedWeapon.Name);
                param.Add("Level", ws.Level.ToString());
            }
            else
            {
                SelectMoneyType();
                StartCoroutine(alarms.NoMoney(purceMoneyCount.GetComponentInChildren<tk2dTextMesh>(), Color.red, 0.1f, 3));
            }
        }
       
        else
        {
        
            StartCoroutine(alarms.NoMoney(activeWeapon.GetComponentInChildren<tk2dTextMesh>(), Color.red, 0.1f, 3));
        }
            
    }

    public void MakeWeaponContent()
    {
        // Destroys the earlier buttons so repeated calls do not stack duplicates.
        if (weaponsGO != null) {
            int count = weaponsGO.Count;
            for (int i = 0; i < count; i++) {
                Destroy (weaponsGO [i]);
            }
        }
        weaponsGO = new List<GameObject>();

        int l = WeaponInformation.Weapons.Length;
        for (int i = 0; i < l; i++)
        {
            GameObject go = Instantiate(weaponPref) as GameObject;
            go.transform.parent = weaponContent.transform;
            // Buttons sit in a row 15 units apart starting at x = -25, so the third (Count 2)
            // lands at x = 5.
            go.transform.localPosition = new Vector3(-25.0f + 15.0f * weaponsGO.Count, -2.0f, 0);
            // This name is what SelectedWeapon parses back into an Id.
            go.name = WeaponInformation.Weapons[i].Id.ToString();
            tk2dSprite[] ss = go.GetComponentsInChildren<tk2dSprite>();
            for (int j = 0; j < ss.Length; j++)
            {
                if (ss[j].gameObject.name == "AvialebleGrafic")
                {
                    ss[j].enabled = true;
                    // Badge rules match UpdateWeaponContent: unlocked but unpaid shows Avial,
                    // owned shows Equip, level too low shows Lock, and everything else shows
                    // Avial.
                    if (IsUnlock(WeaponInformation.Weapons[i]))
                    {
                        if (UnlockAndNotBuyed(WeaponInformation.Weapons[i]))
                        {
                            ss[j].SetSprite("Avial");
                            
                        }else{
                            ss[j].SetSprite("Equip");
                            
                        }  
                    }else if (WeaponInformation.Weapons[i].RequiredLevel>PlayerInformation.SharedInformation.Level)
                    {
                        ss[j].SetSprite("Lock");
                    }else{
                        ss[j].SetSprite("Avial");
                        
                    }
                    
                }
                if (ss[j].gameObject.name == "ButtonGraphic")
                {
                    ss[j].SetSprite("w" + go.name);
                }
            }
            weaponsGO.Add(go);
        }
        for (int i = 0; i < weaponsGO.Count; i++)
        {
            // Each button passes itself on release, and SelectedWeapon reads its name.
            weaponsGO[i].GetComponent<tk2dUIItem>().OnUpUIItem += SelectedWeapon;
        }
    }

    private void MakePersonalContent()
    {

    }

    private bool IsUnlock(WeaponInformation w)
    {
        // With no state list, nothing counts as unlocked.
        if(PlayerInformation.SharedInformation.WeaponStates==null)
            return false;
        bool avialeble = false;
        int l = PlayerInformation.SharedInformation.WeaponStates.Count;

        // True as soon as any state has this Id, Available or not.
        for (int i = 0; !avialeble && i < l; i++)
        {
            if (PlayerInformation.SharedInformation.WeaponStates[i].Information.Id == w.Id)
            {
                avialeble = true;
            }
        }
        return avialeble;
    }

    private bool UnlockAndNotBuyed(WeaponInformation w)
    {
        if(PlayerInformation.SharedInformation.WeaponStates==null)
            return false;
        bool avialeble = false;
        int l = PlayerInformation.SharedInformation.WeaponStates.Count;

        for (int i = 0; !avialeble && i < l; i++)
        {
            // Stops on the first state with this Id that is not Available; a matching Available
            // state leaves the result false and the scan continues.
            avialeble = PlayerInformation.SharedInformation.WeaponStates[i].Information.Id == w.Id && !PlayerInformation.SharedInformation.WeaponStates[i].Available;
        }
        return avialeble;
    }

    private WeaponInformation GetWeaponIfIHave(int id)
    {
        if(PlayerInformation.SharedInformation.WeaponStates==null)
            return null;
        int l = PlayerInformation.SharedInformation.WeaponStates.Count;
        for (int i = 0; i < l; i++)
        {
            if (PlayerInformation.SharedInformation.WeaponStates[i].Information.Id == id)
            {
                // Returns the current level's info, not the stored base Information.
                return (PlayerInformation.SharedInformation.WeaponStates[i].GetLevelInformation (PlayerInformation.SharedInformation.WeaponStates[i].Level));
            }
        }
        return null;
    }

    private WeaponState GetWeaponStateIfIHave(int id)
    {
        if(PlayerInformation.SharedInformation.WeaponStates==null)
            return null;
        int l =	PlayerInformation.SharedInformation.WeaponStates.Count;
        for (int i = 0; i < l; i++)
        {
            // The first state with the Id wins; the result is null when the Id is absent or the
            // list is null.
            if (PlayerInformation.SharedInformation.WeaponStates[i].Information.Id == id)
                return PlayerInformation.SharedInformation.WeaponStates[i];
        }
        return null;
    }

    private WeaponInformation GetWeaponThihID(int id)
    {
        // Linear catalogue search, returning null for an unknown Id.
        for (int i = 0; i < WeaponInformation.Weapons.Length; i++)
        {
            if (WeaponInformation.Weapons[i].Id == id)
                return WeaponInformation.Weapons[i];
        }
        return null;

    }

    /// <summary>
    /// Copies each listed field from two into first; fields not listed keep whatever first already
    /// had.
    /// </summary>
    private void Clone(WeaponInformation first,WeaponInformation two)
    {
        first.Accuracy = two.Accuracy;
        first.CriticalHitDamage = two.CriticalHitDamage;
        first.Damage = two.Damage;
        first.Description = two.Description;
        first.Id = two.Id;
        first.Name = two.Name;
        first.Price = two.Price;
        first.RequiredLevel = two.RequiredLevel;
        first.Speed = two.Speed;
        first.UnlockPrice = two.UnlockPrice;
        first.UpgradePrice = two.UpgradePrice;
    }
}
