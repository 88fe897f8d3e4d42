/*
 * Shows up to seven friends who have the app installed, as child views of this object, and
 * switches between the login and logout buttons. Start loads at once if the player is already
 * logged in and also subscribes StartLoad to the login event. StartLoad subscribes Loaded to the
 * friends-loaded event and then requests the list, so the views are built once the list arrives.
 * Logout reverses this: it unsubscribes Loaded and destroys the friend views.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.SocialNetworks;
using System.Linq;

public class FrendsViewManager : MonoBehaviour {

	public tk2dUIItem FacebookLoginButton;
	public tk2dUIItem FacebookLogoutButton;

	public GameObject FriendViewPrefab;
	private Transform CachedTransform;
	void Start () {
		CachedTransform = transform;
		if(SocialNetworkManager.SharedManager.IsLogged)
			StartLoad();
		// StartLoad runs once login succeeds, also after a logout. OnDestroy removes this handler.
		SocialNetworkManager.SharedManager.OnLogin += StartLoad;
		FacebookLoginButton.OnClick +=  () => {
			Debug.Log("Facebook login clicked");
			SocialNetworkManager.SharedManager.Login();
		};

		FacebookLogoutButton.OnClick += () => {
			Debug.Log("Logout pressed");
			FacebookLoginButton.gameObject.SetActive(true);
			FacebookLogoutButton.gameObject.SetActive(false);
			SocialNetworkManager.SharedManager.Logout();
			SocialNetworkManager.SharedManager.OnFriendsLoaded -= Loaded;
			// Searches the whole scene, so friend views that are not children of this object are
			// destroyed as well.
			var fridendViews = FindObjectsOfType(typeof(FacebookFriendView));
			foreach(var fridendView in fridendViews)
				Destroy(((FacebookFriendView)fridendView).gameObject);
		};
	}



	private void StartLoad(){
		// The first load ever grants 50 gems. The PlayerPrefs flag is set to 1 and nothing here
		// clears it, so the reward is paid once per device.
		int first = PlayerPrefs.GetInt("Money_FirstLogin",0);
		if(first == 0){
			PlayerPrefs.SetInt("Money_FirstLogin",1);
			PlayerInformation.SharedInformation.Gem += 50;
			PlayerInformation.SharedInformation.Save(true);
		}
		FacebookLogoutButton.gameObject.SetActive(true);
		FacebookLoginButton.gameObject.SetActive(false);
		Debug.Log("Start load");
		// Both the logout handler and OnDestroy remove this subscription.
		SocialNetworkManager.SharedManager.OnFriendsLoaded += Loaded; 
		SocialNetworkManager.SharedManager.LoadFrends();
	}

	private IEnumerator ContinueLoad(GameObject friendObject, FacebookFriend friend){
		yield return new WaitForSeconds(1f);
		
		if(friendObject == null){
			Debug.Log("Friend object is null");
		}

	}

	private void Loaded(){
		Debug.Log("Friends loaded");
		// Keeps installed friends only, in random order, and takes at most seven. With three
		// installed friends, three views are created.
		var resultFriends = FacebookFriend.Friends.Where(f => f.IsInstalled).Shuffle<FacebookFriend>().Take(7);
		foreach(var friend in resultFriends){
			var friendObject = Instantiate(FriendViewPrefab) as GameObject ;
			// Parented under this object, which is the container the views appear in.
			friendObject.transform.parent = CachedTransform;
			var fiendView = friendObject.GetComponent<FacebookFriendView>();
			fiendView.Initialize(friend);
		}
	}


	void OnDestroy(){
		SocialNetworkManager.SharedManager.OnFriendsLoaded -= Loaded;
		SocialNetworkManager.SharedManager.OnLogin -= StartLoad; 

	}
}
