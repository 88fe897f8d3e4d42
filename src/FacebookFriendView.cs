/*
 * Shows one Facebook friend in the menu: a random spot, the name broken onto lines, the friend's
 * photo once it downloads, and a countdown timer. Initialize reads a stored sleep start for the
 * friend and turns it into the seconds left of a one-hour window. FixedUpdate counts those seconds
 * down and shows them as minutes and seconds.
 */
using System;

using UnityEngine;
using Assets.Scripts.SocialNetworks;

public class FacebookFriendView:MonoBehaviour {

	public tk2dSprite Sprite;
	public tk2dSpriteAnimator Animator;
	public tk2dTextMesh NameText;
	public tk2dTextMesh TimerText;

	private float _sleepTime;
	private float _currentTime;

	private FacebookFriend _friend;
	void Start () {
		// The int overload of Random.Range excludes its upper bound, so x falls in -40..39 and y
		// in -19..18.
		transform.localPosition = new Vector3(UnityEngine.Random.Range(-40,40),UnityEngine.Random.Range(-19,19),-1);
		// A tap opens the friends-help window for this friend.
		GetComponent<tk2dUIItem>().OnClick += () => ((MenuManager)FindObjectOfType(typeof(MenuManager))).ShowFriendHelp(this);
	}

	public void Initialize(FacebookFriend friend)
	{
		Debug.Log("Init friend "+friend.Name);
		NameText.text = friend.Name.Replace(" ","\r\n");

		_friend = friend;

		var sleepStartText = PlayerPrefs.GetString("FacebookFriendSleep_"+_friend.Id,string.Empty);

		if(!(string.IsNullOrEmpty(sleepStartText)))
		{
			var sleepStart = System.DateTime.ParseExact(sleepStartText, 
			                                   "yyyy-MM-dd HH:mm:ss", 
			                                   null,
			                                   System.Globalization.DateTimeStyles.AllowWhiteSpaces);

			// Computes 3600 seconds minus the time since the stored start. A start 600 seconds ago
			// leaves 3000, shown as 50:00.
			_sleepTime = 3600 - (float)(DateTime.Now - sleepStart).TotalSeconds;
		}


		// The handler is attached before the download starts, so the notification raised when the
		// texture is set finds it.
		_friend.OnImageLoaded += SetImage;
		SocialNetworkManager.SharedManager.LoadImage(friend);
	}

	private void SetImage()
	{
		Animator.Stop();
		Debug.Log(_friend.PhotoTexture.width+" "+_friend.PhotoTexture.height);
		var spriteData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(_friend.PhotoTexture,new tk2dSpriteCollectionSize(),new Rect(0,0,_friend.PhotoTexture.width,_friend.PhotoTexture.height),new Vector2(0.5f,0.5f));
		Sprite.SetSprite(spriteData,0);
		_friend.OnImageLoaded -= SetImage;
	}
	
	void OnDestroy () {
		// A view destroyed before its photo arrives (logout) leaves no handler on the friend.
		if(_friend!=null)
			_friend.OnImageLoaded -= SetImage;
	}

	void FixedUpdate () {
		_sleepTime-=Time.fixedDeltaTime;


		TimeSpan timeSpan = TimeSpan.FromSeconds( _sleepTime );
		if(_sleepTime <= 0)
		{
			TimerText.text = string.Empty;
			return;
		}

		// The text is rewritten only when the seconds value changes, which is once per second
		// rather than on every fixed step.
		if(_currentTime!=timeSpan.Seconds && _sleepTime >= 0)
		{
			_currentTime = timeSpan.Seconds;
			TimerText.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes,  timeSpan.Seconds);
		}
	}

	public long getFriendId()
	{
		if(_friend!=null)
		{
			return _friend.Id;
		}
		else
		{
			return 1;
		}
	}
}
