/*
 * Offers a free buff from a friend, at most once per friend per hour. OnEnable rebuilds the pool
 * of buffs that have a positive price. UpdateComtent, called with the friend id, shows the invite
 * button if that friend was used in the last 60 minutes, and otherwise picks a random buff from
 * the pool. TakeBuff stores a copy of that buff with the current time, stamps the friend's
 * PlayerPrefs key and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using Assets.Scripts.SocialNetworks;

public class FriendsHelpWindowManager : MonoBehaviour {
	public tk2dSprite BuffImage;
	public tk2dUIItem takeBuffButton;
	public tk2dUIItem inviteNewFriends;
	public tk2dTextMesh helpText;
	public MenuManager menuManager;

	private List<BuffInformation> buffs;
	private BuffInformation selectedBuff;
	private long friendId;
	// Use this for initialization
	void OnEnable () {
		this.buffs = new List<BuffInformation>();
		for(int i = 0, len = BuffInformation.Buffs.Length; i < len; i++){
			if(BuffInformation.Buffs[i].Price > 0)
			   this.buffs.Add( BuffInformation.Buffs[i]);
		}
	}
	
	void Start(){
		// Bound once here: OnEnable runs on every opening and would add the handlers again.
		takeBuffButton.OnClick += TakeBuff;
		inviteNewFriends.OnClick += () => {
			SocialNetworkManager.SharedManager.InviteFriends();
		};
	}

	private void TakeBuff(){
		var state = new BuffState();
		state.Information = new BuffInformation();
		// Copied field by field so that the stored state is its own BuffInformation object, not
		// the entry from the Buffs table.
		Clone(state.Information, selectedBuff);
		state.BuffTime = DateTime.Now;
		PlayerInformation.SharedInformation.BuffStates.Add(state);
		// This format string must match the ParseExact pattern in FriendSleep, or reading the
		// value back fails.
		PlayerPrefs.SetString("FacebookFriendSleep_" + friendId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		PlayerPrefs.Save();
		menuManager.HideCurrentWindow();
	}

	public void UpdateComtent(long id){
		this.friendId = id;
		if(FriendSleep(id)){
			BuffImage.gameObject.SetActive(false);
			takeBuffButton.gameObject.SetActive(false);
			inviteNewFriends.gameObject.SetActive(true);
			helpText.text = LanguageManager.GetText("_friendSleepText");
		}else{
			BuffImage.gameObject.SetActive(true);
			takeBuffButton.gameObject.SetActive(true);
			inviteNewFriends.gameObject.SetActive(false);
			helpText.text = LanguageManager.GetText("_friendTakeText");
			// The integer form of Range excludes the maximum, so the index runs from 0 to Count -
			// 1.
			var rand = UnityEngine.Random.Range(0, buffs.Count);
			selectedBuff = buffs[rand];
			BuffImage.SetSprite("buff_" + buffs[rand].Id);
		}
	}


	private bool FriendSleep(long id){
		var stringData = PlayerPrefs.GetString("FacebookFriendSleep_" + id, string.Empty);
		if(string.IsNullOrEmpty(stringData)) return false;
		var lastTime = DateTime.ParseExact(stringData, "yyyy-MM-dd HH:mm:ss", null, DateTimeStyles.AllowWhiteSpaces);
		// Uses local time. Example: a stamp at 10:00 checked at 10:59 gives 59 minutes, so the
		// friend still sleeps; checked at 11:00 it gives 60, and a buff is offered.
		if((DateTime.Now - lastTime).TotalMinutes < 60)
			return true;
		return false;
	}


	private void Clone(BuffInformation a, BuffInformation b){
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
