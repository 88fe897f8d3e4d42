/*
 * Plays looping background music and short sound effects through one persistent instance.
 * Background volume is the background setting times the main volume, reapplied whenever either
 * changes; an effect's volume is fixed when it starts. Effect sources come from ObjectsCache by
 * clip name and are handed back after the clip's length, which also lowers the count that caps
 * unimportant effects. A background sequence is a named set of clips from Backgrounds, played one
 * after another from a random start. A coroutine switches to the next clip after each clip length.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour {
	private float _effectVolume =1;

	private float _backgroundVolume;


	private float _mainVolume;

	public int MaxEffects = 3;
	
	/// <summary>
	/// Every started effect source is appended here and kept. Entries can become destroyed objects,
	/// which is why readers check each one for null.
	/// </summary>
	private ArrayList effectSources = new ArrayList();
	
	/// <summary>
	/// Running count of unimportant effects. It rises when one starts and falls, never below zero,
	/// when a source is handed back or stopped.
	/// </summary>
	private int _currentEffects = 0;

	
	public static SoundManager SharedManager
	{
		get; set;
	}

	public AudioClip[] Clips;

	private AudioSource backgroundSource;

	[Serializable]
	public class BackgroundSequence
	{
		[SerializeField]
		public string ClipName;

		[SerializeField]
		public string SequenceName;

		[SerializeField]
		public int SequenceIndex;
	}

	public BackgroundSequence[] Backgrounds;

	private int _currentBackgroundSequenceIndex = 0;

	private string _currentSequence;

	private string[] backgroundClips;

	private int backgroundIndex;

	public float EffectVolume
	{
		get
		{
			return _effectVolume;
		}
		set
		{

			_effectVolume = value;
		}
	}
	public float BackgroundVolume
	{
		get
		{
			return _backgroundVolume;
		}
		set
		{
			_backgroundVolume = value;
			if(backgroundSource!=null)
			{
				backgroundSource.volume = _backgroundVolume*_mainVolume;
			}

		}
	}

	public float MainVolume
	{
		get
		{
			return _mainVolume;
		}
		set
		{
			_mainVolume = value;
			if(backgroundSource!=null)
			{
				backgroundSource.volume = _backgroundVolume*_mainVolume;
			}
			
		}
	}

	public bool isMute
	{
		get
		{
			return _mainVolume == 0;
		}
		set
		{
			if(value)
			{
				MainVolume = 0;
			}
			else
			{
				MainVolume = 1;
			}
			
			
		}
	}
	
	// Use this for initialization
	void Start () {
		if(SharedManager!=null)
		{
			Destroy (this);
			return;
		}
		DontDestroyOnLoad(this);
		SharedManager = this;
		name = typeof(SoundManager).Name;
		backgroundSource = gameObject.AddComponent<AudioSource> ();

		_backgroundVolume = PlayerPrefs.GetFloat("Settings_BackgroundVolume",1);
		_effectVolume = PlayerPrefs.GetFloat("Settings_EffectVolume",1);

		_mainVolume = PlayerPrefs.GetFloat("Settings_MainVolume",1);
	}

	/// <summary>
	/// Resets the effect count on each level load so the cap starts over in the new scene.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		_currentEffects = 0;
	}

	/// <summary>
	/// Prefills the cache with count objects under the clip's name, each given an AudioSource for
	/// that clip, so CreateSource3D can take them instead of adding a source.
	/// </summary>
	public void Initialize(AudioClip clip, int count)
	{
		GameObject[] results = ObjectsCache.SharedObjectsCache.InitObjects (clip.name, count);

		foreach (GameObject obj in results)
		{
			AudioSource source=obj.AddComponent<AudioSource>();
			source.clip = clip;
		}

	}

	public void PlayEffect2D(string name, float volume = 1.0f, bool isImportant = false,Action onComplete = null)
	{
		AudioClip clip = GetClip(name);
		
		PlayEffect2D(clip, volume, isImportant,onComplete);
	}

	public void PlayEffect2D(AudioClip clip, float volume = 1.0f, bool isImportant = false,Action onComplete = null)
	{
		// The check is strictly greater, so counts 0 to 3 still play when MaxEffects is 3. A
		// fourth unimportant effect starts and raises the count to 4, and a fifth is dropped.
		// Important effects skip this check and are not counted.
		if(_currentEffects > MaxEffects && !isImportant)
		{
			return;
		}
		
		if(clip == null)
		{
			return;
		}
		
		// Drops a repeat of a clip that is already playing and has not yet passed 0.01 seconds, so
		// the same clip started twice at nearly the same moment plays only once.
		if(CheckEffectState(clip))
		{
			return;
		}
		
		AudioSource source = CreateSource2D(clip,onComplete);
		source.name = clip.name;
		source.volume = _effectVolume * volume*_mainVolume;
		source.Play();
		

		effectSources.Add(source);
		
		if(!isImportant)
		{
			_currentEffects++;
		}
	}


	public void PlayEffect3D(string name, Transform position, float volume = 1.0f, bool isImportant = false,Action onComplete = null)
	{
		AudioClip clip = GetClip(name);
	
		PlayEffect3D(clip, position, volume, isImportant,onComplete);
	}

	public void PlayEffect3D(AudioClip clip, Transform position, float volume = 1.0f, bool isImportant = false,Action onComplete = null)
	{
		if(_currentEffects > MaxEffects && !isImportant)
		{
			return;
		}
		
		if(clip == null)
		{
			return;
		}
		
		if(CheckEffectState(clip))
		{
			return;
		}

		AudioSource source = CreateSource3D(clip,position,onComplete);
		source.name = clip.name;
		source.volume = _effectVolume * volume*_mainVolume;
		source.Play();
		

		effectSources.Add(source);
		
		if(!isImportant)
		{
			_currentEffects++;
		}
	}

	public void StopEffect(string name)
	{
		int countEffects = effectSources.Count;
		for(int i = 0; i < countEffects; i++)
		{

			if(effectSources[i]!=null)
			{
			AudioSource currentEffect = (AudioSource)effectSources[i];

			if(currentEffect != null && currentEffect.name == name)
			{
				currentEffect.Stop();
				// The hand-back callback in CreateSource3D also lowers the count later, and the
				// clamp keeps the two decrements from pushing it below zero.
				_currentEffects--;
				if(_currentEffects<0)
				{
					_currentEffects = 0;
				}
			}
			}
		}
	}

	private bool CheckEffectState(AudioClip clip)
	{
		foreach (AudioSource source in effectSources) 
		{
			if(source == null)
			{
				// A destroyed source is skipped, so entries after it are still checked.
				continue;
			}

			if(source.clip == clip && source.isPlaying && CheckSourceState(source, 0.01f))
			{
				return true;
			}
		}
		
		return false;
	}

	bool CheckSourceState(AudioSource source, float offset)
	{
		
		// True only while the source's playback time is at or below offset. With offset 0.01, time
		// 0.005 gives true and time 0.5 gives false.
		if (source.time - offset > 0) 
		{
			return false;
		}
		
		return true;
	}

	private AudioSource SearchAudioSource(string name)
	{
		int countEffects = effectSources.Count;
		AudioSource source = null;
		try
		{
		for(int i = 0; i < countEffects; i++)
		{

			if(effectSources[i]!=null)
			{
				AudioSource currentEffect = (AudioSource)effectSources[i];
				
				if(currentEffect != null && currentEffect.name == name)
				{
					// Keeps scanning after a match, so the last matching entry in the list is
					// returned.
					source = currentEffect;
					
				}
			}

		}
		}
		catch
		{}
		return source;
	}

	public bool IsEffectPlaying(string name)
	{
		AudioSource source = SearchAudioSource(name);
		
		if(source == null)
		{
			return false;
		}
		
		return source.isPlaying;
	}

	public void SetEffectTime(string name,float time)
	{
		AudioSource source = SearchAudioSource(name);
		
		if(source == null)
		{
			return;
		}
		
		source.time = time;
	}

	public void SetBackgroundTime(float time)
	{
		backgroundSource.time = time;
	}

	public void PlayBackground(string name, bool forcePlay = false)
	{
		Debug.Log ("Start play " + name);
		AudioClip clip = GetClip(name);

		if(clip == null)
		{
			return;
		}

		// The same clip is left playing unless forcePlay is set; sequence switches always force.
		if(backgroundSource.clip == clip && !forcePlay)
		{
			return;
		}

		if(backgroundSource.isPlaying)
		{
			backgroundSource.Stop();
		}

		backgroundSource.clip = clip;
		backgroundSource.loop = true;
		backgroundSource.volume = _backgroundVolume*_mainVolume;
		backgroundSource.Play ();


		// The clip loops, but while a sequence plays the next clip in it is played after one clip length.
		if(_currentSequence == null)
		{
			return;
		}
		// Cancels any earlier pending switch before scheduling the one for this clip.
		StopAllCoroutines ();
		StartCoroutine (BackgroundCompleteChecker (clip, () => {
			string tmpClip = GetNextBackgroundItem(_currentSequence);
			PlayBackground (tmpClip, true);
		}));
	}

	public void StopBackground()
	{
		// Ends the sequence with its pending switch, so PlayBackgroundSequence starts it again.
		StopAllCoroutines ();
		_currentSequence = null;
		if(backgroundSource.isPlaying)
		{
			backgroundSource.Stop();
		}
	}

	public string GetNextBackgroundItem(string name)
	{
		_currentBackgroundSequenceIndex++;

		// Wraps to the first clip: with three clips, index 2 advances to 3 and becomes 0.
		if(_currentBackgroundSequenceIndex >= backgroundClips.Length)
		{
			_currentBackgroundSequenceIndex = 0;
		}

		return backgroundClips [_currentBackgroundSequenceIndex];
	}

	public void PlayBackgroundSequence(string name)
	{
		// A sequence that is already playing is not restarted, and a name with no entries in
		// Backgrounds is ignored.
		if(_currentSequence == name || !Backgrounds.Any (b => b.SequenceName == name))
		{
			return;
		}

		StopAllCoroutines ();

		_currentSequence = name;
		
		// A name with no clips was turned away above, so the array has at least one.
		backgroundClips = Backgrounds.Where (b => b.SequenceName == name).Select (b => b.ClipName).ToArray ();
		
		// The int overload excludes the upper bound, so the start index is always a valid clip
		// index.
		_currentBackgroundSequenceIndex = UnityEngine.Random.Range (0, backgroundClips.Length);
		
		PlayBackground(backgroundClips [_currentBackgroundSequenceIndex],true);

	}

	IEnumerator BackgroundCompleteChecker(AudioClip clip,Action onComplete)
	{
		Debug.Log (clip.length);
		yield return new WaitForSeconds (clip.length);
		Debug.Log (clip.name + "Completed");
		onComplete ();
	}

	private AudioClip GetClip(string name)
	{
		foreach (AudioClip clip in Clips) 
		{
			if(clip.name == name)
			{
				return clip;
			}
		}

		return null;
	}

	public AudioSource CreateSource2D(AudioClip clip,Action onComplete = null)
	{
		return CreateSource3D (clip, null,onComplete);
	}

	public AudioSource CreateSource3D(AudioClip clip, Transform position,Action onComplete = null)
	{
		GameObject sourceGO = ObjectsCache.SharedObjectsCache.GetGameObject(clip.name);
	
		if(position!=null)
		{
			sourceGO.transform.parent = position;
			sourceGO.transform.localPosition = new Vector3(0,0,0);
		}
		var source = sourceGO.GetComponent<AudioSource>();
		if(source==null)
		{
			Debug.Log("Source null");
			source = sourceGO.AddComponent<AudioSource>();
		}
	
		source.clip = clip;
		
		// The count is lowered here for every source, including important effects that never
		// raised it, which is why it is clamped at zero.
		ObjectsCache.SharedObjectsCache.DisableObject(sourceGO, clip.length, ()=>
        {
			_currentEffects--;
			if(_currentEffects<0)
			{
				_currentEffects = 0;
			}
			if(onComplete!=null)
				onComplete();
		});
		
		return source;
	}
}
