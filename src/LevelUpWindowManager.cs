/*
 * Level-up window that lists the weapons unlocked at the next level and pays the level-up money.
 * Start builds the weapon icons and links them, and the close button, to the shop. Update pays the
 * reward once each time levelUpBool is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpWindowManager : MonoBehaviour {
	public GameObject weaponPref;
	public GameObject weaponContent;
	public tk2dUIScrollableArea area;
	public MenuManager menuManager;
	public tk2dUIItem close;

	private List<GameObject> weaponGO;
	public tk2dTextMesh moneyCount;
	public tk2dTextMesh avialeble;
    public tk2dTextMesh levelUp;
	public bool levelUpBool = false;
	
	// Use this for initialization
	void Start () {
		MakeUnlockWeaponContent();
		for(int i = 0; i < weaponGO.Count; i++){
			weaponGO[i].GetComponent<tk2dUIItem>().OnUpUIItem += OpenShopWeapon;
		}
		close.OnClick += ClickOnClose;
		if(weaponGO.Count == 0)
			avialeble.gameObject.SetActive(false);
	}

	void Update(){
		if(levelUpBool){
			// The reward is 300 plus 10 per level, for example 350 at level 5. Clearing the flag
			// stops a second payout.
			moneyCount.text = (300 + PlayerInformation.SharedInformation.Level * 10).ToString();
			PlayerInformation.SharedInformation.Money += 300 + PlayerInformation.SharedInformation.Level * 10;
			levelUpBool = false;
		}
	}

	private void MakeUnlockWeaponContent(){
		weaponGO = new List<GameObject>();
		for(int i =0, len = WeaponInformation.Weapons.Length; i < len; i++){
			// Only weapons whose required level is exactly one above the current level are listed.
			if(WeaponInformation.Weapons[i].RequiredLevel == PlayerInformation.SharedInformation.Level + 1){
				var go = Instantiate(weaponPref) as GameObject;
				go.transform.parent = weaponContent.transform;
				// Icons are spaced 30 units apart, starting at -14. A single icon is re-centred at
				// 0 below.
				go.transform.localPosition = new Vector3(-14f+30 * weaponGO.Count,0f,0f);
				go.name = WeaponInformation.Weapons[i].Id.ToString();
				go.GetComponentInChildren<tk2dSprite>().SetSprite("w" + go.name);
				weaponGO.Add(go);
			}
		}
		area.ContentLength = 30 * weaponGO.Count;
		if(weaponGO.Count == 1)
			weaponGO[0].transform.localPosition = new Vector3(0,0f,0f);
	}

	private void OpenShopWeapon(tk2dUIItem a){
		// Moves this window to x -160 before the shop opens.
		transform.position = new Vector3(-160f,0f,0f);
		menuManager.ShowShopAndWeapon(a);
	}

	private void ClickOnClose(){
		transform.position = new Vector3(-160f,0f,0f);
		menuManager.ShowShop();
	}
}
