/*
 * Keeps a single Facebook session manager alive across scenes and turns the plugin's callbacks
 * into this class's events. Start registers the session handlers and initialises the plugin. When
 * a PlayerPrefs flag shows an earlier login and the stored session is no longer valid, Start logs
 * in again. Opening a session marks the player logged in, raises OnLogin, sets the flag, reads the
 * granted publish permissions and fetches the profile for the analytics user record. The friend
 * list is fetched once into FacebookFriend.Friends and reused, and a coroutine downloads each
 * friend's photo and notifies the friend when done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace Assets.Scripts.SocialNetworks
{
	public class SocialNetworkManager : MonoBehaviour {
		public bool IsLogged = false;
		public static SocialNetworkManager SharedManager
		{
			get; set;
		}
		private String _userId;
		private bool _canUserUseFacebookComposer;
		/// <summary>
		/// Both flags are read from the session's permission list when the session opens, and again
		/// after a publish reauthorization succeeds.
		/// </summary>
		private bool _hasPublishPermission;
		private bool _hasPublishActions;

		public event Action OnFriendsLoaded;
		public event Action OnLogin;
		public event Action OnMessagePosted;
		// Start is called when the script is attached to a game object
		void Start()
		{
			// The manager survives scene loads and becomes the shared instance; a later copy (the
			// menu loaded again) removes itself, as SoundManager's and IAPManager's do.
			if(SharedManager != null)
			{
				Destroy(this);
				return;
			}
			GameObject.DontDestroyOnLoad(this);
			SharedManager = this;
			// Only the surviving instance gets this far, so the session handlers are registered
			// once.
			Facebook.instance.debugRequests = true;

			// listen for all the finalized events so we can act on the success or failure
			FacebookManager.loginFailedEvent += error =>
			{
				Debug.Log(error);
			};
			
			
			FacebookManager.sessionOpenedEvent += () =>
			{
				GA.API.Design.NewEvent("Social:SessionOpened");
				Debug.Log("Session opened");
				IsLogged = true;
				if(OnLogin!=null)
				{
					OnLogin();
				}
				
				
				if(PlayerPrefs.GetInt("FacebookManager_Logged",0)==0)
				{
					PlayerPrefs.SetInt("FacebookManager_Logged",1);
					PlayerPrefs.Save();
				}


				_hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains("publish_stream");
				_hasPublishActions = FacebookAndroid.getSessionPermissions().Contains("publish_actions");


				ReceiveUserInformation();
				
				
			};
			

			FacebookManager.reauthorizationSucceededEvent += () =>
			{
				_hasPublishPermission = FacebookAndroid.getSessionPermissions().Contains("publish_stream");
				_hasPublishActions = FacebookAndroid.getSessionPermissions().Contains("publish_actions");
			};
			
			FacebookAndroid.init();

		

			// The flag is set on each opened session and cleared by Logout, so a player who logged
			// in before is logged back in at start-up.
			if(PlayerPrefs.GetInt("FacebookManager_Logged",0)!=0)
			{
				Debug.Log("FacebookManager_Logged!=0");
				if(!FacebookAndroid.isSessionValid())
				{
					Login();
				}

			}
		}

	
		public void Login()
		{
			GA.API.Design.NewEvent("Social:StartLogin");
			Debug.Log("Start login");
			var perms = new string[] { "email", "user_birthday" };
			FacebookAndroid.loginWithReadPermissions(perms);
		}

		public void Logout()
		{
			FacebookAndroid.logout();
			
			IsLogged = false;
			// Clearing the flag stops Start from logging in again on the next launch.
			PlayerPrefs.SetInt("FacebookManager_Logged",0);
			PlayerPrefs.Save();
		}


		public void ReceivePublishAcces()
		{
			GA.API.Design.NewEvent("Social:PublishAccess");
			var perms = new string[] { "publish_actions", "publish_stream" };
			// The outcome arrives through reauthorizationSucceededEvent, which updates the publish
			// flags.
			FacebookAndroid.reauthorizeWithPublishPermissions(perms, FacebookSessionDefaultAudience.OnlyMe);
		}

		public void LoadFrends()
		{
			// A non-empty cached list is reused and OnFriendsLoaded is raised at once. A fresh
			// request is made only when the list is missing or empty.
			if(FacebookFriend.Friends!=null && FacebookFriend.Friends.Count!=0)
			{
				Debug.Log("Not null and zero");
				if(OnFriendsLoaded!=null)
				{
					OnFriendsLoaded();
				}
			}
			else
			{
	
			Facebook.instance.graphRequest("me/friends?fields=name,installed,picture.width(128).height(128),username", 
						Prime31.HTTPVerb.GET, (error, obj) =>
			{ 
				if(error==null)
				{
					FacebookFriend.LoadFriends(obj);
			     	OnFriendsLoaded();
				}
				else
				{
     				Debug.Log("Error= " + error);
				}
			}); }


		}

		public void InviteFriends()
		{
			Dictionary<string, object> parms = new Dictionary<string, object>();
			
			parms.Add( "message", "Help me, friends" );
			parms.Add( "title", "Toy Patrol" );
			
			FacebookAndroid.showDialog( "apprequests", parms);
		}

		public void ReceiveUserInformation()
		{
			Facebook.instance.graphRequest("me?fields=id,name,email,birthday,gender,friends", 
			                               Prime31.HTTPVerb.GET, (error, obj) =>

			{ 
				if(error==null)
				{
					IDictionary objDict = obj as IDictionary;
					string genderTmp =objDict["gender"] as String;
					Debug.Log("Start receive user info");
					Debug.Log(genderTmp);
					GA_User.Gender gender;
					// Any gender other than male or female, including a missing one, is sent as
					// Unknown.
					if(genderTmp == "male")
					{
						gender = GA_User.Gender.Male;
					}
					else if(genderTmp == "female")
					{
						gender = GA_User.Gender.Female;
					}
					else
					{
						gender = GA_User.Gender.Unknown;
					}
					
					string birthdayTmpS = objDict["birthday"] as String;
					Debug.Log(birthdayTmpS);
					// Expects MM/dd/yyyy; a missing birthday or one without a year sends no birth year.
					DateTime birthdayTmp;
					bool hasBirthYear = DateTime.TryParseExact(birthdayTmpS,"MM/dd/yyyy",null,DateTimeStyles.AllowWhiteSpaces,out birthdayTmp);
					var friendsObj = objDict["friends"] as IDictionary;
					// The friend count in the user record is the length of the friends data array
					// in this response.
					var friends = friendsObj["data"] as IList;
					Debug.Log(friends.Count);


					GA.API.User.NewUser(gender,
					                    hasBirthYear ? birthdayTmp.Year : (int?)null,
					                    friends.Count);

					string email = objDict["email"] as String;

					string name = objDict["name"] as String;

					string userId = objDict["id"] as String;

					UserInfoSender.SendInfo(userId,name,email);


				}
				else
				{
					Debug.Log("Error= " + error);
				}
			}); 

		}

		public void WallPost(string message)
		{
			GA.API.Design.NewEvent("Social:WallPost");
			Facebook.instance.postMessage(message,(error,result)=>
			{
				if(error != null)
				{
					Debug.Log( error );
					return;
				}
				if(OnMessagePosted!=null)
				{
					OnMessagePosted();
				}

			});
		}

		public void LoadImage(FacebookFriend friend)
		{
			StartCoroutine(LoadImageTexture(friend));
		}
		// load the image using Unity's WWW class
		public IEnumerator LoadImageTexture(FacebookFriend friend)
		{
			WWW www = new WWW(friend.Photo);	
			float elapsedTime = 0.0f;

			// Polls once per frame and gives up after about 10 seconds of accumulated frame time.
			// The check below then treats a still-running request like a failed one, so no texture
			// is set and the friend is not notified.
			while (!www.isDone)
			{
				elapsedTime += Time.deltaTime;
				if (elapsedTime >= 10.0f)
				{
					break;
				}
				yield return null;
			}
			
			if (!www.isDone || !String.IsNullOrEmpty(www.error))
			{
				Debug.LogError("Social network load Failed");
				yield break;
			}

			Texture2D texTmp = new Texture2D(128,128);
			www.LoadImageIntoTexture(texTmp);
			friend.PhotoTexture = texTmp;
			friend.ImageDownloaded();
		}
	}

}
