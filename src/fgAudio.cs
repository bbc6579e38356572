/*
 * Plays clips by creating one GameObject per playback, each with an AudioSource and an AudioUnit,
 * and tracks them in a dictionary keyed by ID. Every public Play overload funnels into the private
 * Play, which parents the object under a shared "_Audio_" root or under a given transform. When a
 * unit finishes its clip or ends a fade it raises onRemove, and OnAudioRemoved drops the entry,
 * destroys the object and destroys the root once the dictionary is empty. Mute flags are read
 * lazily from fgStorage.settings and pushed to live units of the matching type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// fgAudio is a simple static singleton for all your sound and music needs.
/// Each sound and music file will be added and removed at runtime, no need to drag them in the scene
/// </summary>
public static class fgAudio {

	/// <summary>
	/// Music lives in the same dictionary under this fixed ID, so at most one music unit exists and
	/// IsMusicPlaying is a key lookup.
	/// </summary>
	private const string MUSIC_ID = "_music_";
	
	/// <summary>
	/// Created by the first Play and destroyed by OnAudioRemoved when the last unit goes, so it may
	/// be null between sounds.
	/// </summary>
	private static GameObject _audioGM = null;
	/// <summary>
	/// An ID stays here from Play until its unit raises onRemove, so an entry also counts as
	/// playing while it fades out.
	/// </summary>
	private static Dictionary<string,AudioUnit> _list = new Dictionary<string, AudioUnit>();
	
	private static bool _hasLoaded = false;
	private static bool _muteSound = false;
	private static bool _muteMusic = false;

	public static bool muteSound
	{
		get
		{
			// Reading first pulls the persisted flag, so a stored mute applies even before any
			// setter call.
			Load();
			return _muteSound;
		}
		set
		{
			// The new value is stored and also applied at once to the live units of this type, not
			// only to later sounds.
			_muteSound = value;
			fgStorage.settings.Set("_muteSound", _muteSound, true);
			SetMute(AudioUnit.TYPE.SOUND, _muteSound);
		}
	}

	public static bool muteMusic
	{
		get
		{
			Load();
			return _muteMusic;
		}
		set
		{
			_muteMusic = value;
			fgStorage.settings.Set("_muteMusic", _muteMusic, true);
			SetMute(AudioUnit.TYPE.MUSIC, _muteMusic);
		}
	}

	private static void Load()
	{
		// Storage is read only once; later reads come from the cached fields.
		if (_hasLoaded)
			return;
		
		_muteSound = fgStorage.settings.GetBool("_muteSound");
		_muteMusic = fgStorage.settings.GetBool("_muteMusic");
		
		_hasLoaded = true;
	}
	
	public static void PlayMusic(AudioClip pClip)
	{
		// The old track is destroyed at once with no fade, because the private Play would
		// otherwise return early on the duplicate MUSIC_ID.
		if (IsSoundPlaying(MUSIC_ID))
		{
			OnAudioRemoved(MUSIC_ID);
		}
		Play(MUSIC_ID, pClip, Vector3.zero, null, AudioUnit.TYPE.MUSIC);
	}
	public static void StopMusic()
	{
		StopMusic(0);
	}
	public static void StopMusic(float pFadeTime)
	{
		Stop(MUSIC_ID, pFadeTime);
	}
	public static void SetMusicVolume(float pVolume)
	{
		SetVolume(MUSIC_ID, pVolume);
	}
	
	public static void Play(AudioClip[] pClips)
	{
		Play(GetRandomAudioName(), GetRandomClip(pClips));
	}
	
	public static void Play(string pID, AudioClip[] pClips)
	{
		Play(pID, GetRandomClip(pClips));		
	}
	
	public static void Play(AudioClip pClip)
	{
		// With no position given, the sound sits 10 units along the camera's forward vector from
		// the camera position, set as a local position under the "_Audio_" root.
		Play(GetRandomAudioName(), pClip, GetMainCamera().transform.position + GetMainCamera().transform.forward * 10);
	}
	
	public static void Play(string pID, AudioClip pClip)
	{
		Play(pID, pClip, GetMainCamera().transform.position + GetMainCamera().transform.forward * 10);
	}
	
	public static void Play(AudioClip[] pClips, Vector3 pPosition)
	{
		Play(GetRandomAudioName(), GetRandomClip(pClips), pPosition);
	}
	
	public static void Play(string pID, AudioClip[] pClips, Vector3 pPosition)
	{
		Play(pID, GetRandomClip(pClips), pPosition);
	}
	
	public static void Play(AudioClip pClip, Vector3 pPosition)
	{
		Play(GetRandomAudioName(), pClip, pPosition, null, AudioUnit.TYPE.SOUND);
	}
	
	public static void Play(string pID, AudioClip pClip, Vector3 pPosition)
	{
		Play(pID, pClip, pPosition, null, AudioUnit.TYPE.SOUND);
	}
	
	public static void Play(AudioClip[] pClips, Transform pTransform)
	{
		Play(GetRandomAudioName(), GetRandomClip(pClips), pTransform);
	}
	
	public static void Play(string pID, AudioClip[] pClips, Transform pTransform)
	{
		Play(pID, GetRandomClip(pClips), pTransform);
	}
	
	public static void Play(AudioClip pClip, Transform pTransform)
	{
		// Parented to pTransform at its local origin, so the sound follows that object.
		Play(GetRandomAudioName(), pClip, Vector3.zero, pTransform, AudioUnit.TYPE.SOUND);
	}
	
	public static void Play(string pID, AudioClip pClip, Transform pTransform)
	{
		Play(pID, pClip, Vector3.zero, pTransform, AudioUnit.TYPE.SOUND);
	}
	
	private static void Play(string pID, AudioClip pClip, Vector3 pPosition, Transform pTransform, AudioUnit.TYPE pType)
	{		
		// An ID already in the dictionary makes this a no-op, so repeating a named sound while it
		// is still listed, or drawing a random name already in use, plays nothing.
		if (IsSoundPlaying(pID))
			return;
		
		if (_audioGM == null)
			_audioGM = new GameObject("_Audio_");

		GameObject mGO = new GameObject(pID);
		if (pTransform == null)
		{
			mGO.transform.parent = _audioGM.transform;
		}
		else
		{	
			mGO.transform.parent = pTransform;
		}
		
		mGO.transform.localPosition = pPosition;
		
		AudioSource mAudioSource = mGO.AddComponent<AudioSource>();
		mAudioSource.clip = pClip;
		mAudioSource.Play();
		
		AudioUnit mAudioUnit = mGO.AddComponent<AudioUnit>();
		mAudioUnit.id = pID;
		mAudioUnit.audioSource = mAudioSource;
		mAudioUnit.type = pType;
		// Reading the properties here triggers Load, so the first sound ever played already
		// respects the stored mute flags.
		mAudioUnit.SetMute(pType == AudioUnit.TYPE.MUSIC ? muteMusic : muteSound);
		// The unit raises onRemove after its clip length elapses or its fade ends, which routes
		// back to OnAudioRemoved.
		mAudioUnit.onRemove += new AudioUnit.OnRemove(OnAudioRemoved);
		
		// The check at the top guarantees the key is new, so Add cannot throw on a duplicate here.
		_list.Add(pID,mAudioUnit);
	}
	
	public static void Stop(string pID)
	{
		Stop(pID, 0f);
	}
	public static void Stop(string pID, float pFadeTime)
	{
		// Unknown IDs are ignored, so stopping a sound that already ended does nothing.
		if (!IsSoundPlaying(pID))
			return;

		AudioUnit mAudioUnit = GetAudioUnit(pID);
		mAudioUnit.Stop(pFadeTime);
	}
	public static void SetVolume(string pID, float pVolume)
	{
		if (!IsSoundPlaying(pID))
			return;

		AudioUnit mAudioUnit = GetAudioUnit(pID);
		// AudioUnit ignores this call while muted, so a volume set during mute is not kept.
		mAudioUnit.SetVolume(pVolume);
	}
	
	/// <summary>
	/// Reached both from a unit's onRemove and directly from PlayMusic; it unsubscribes before
	/// destroying so the unit cannot call back for a key that is gone.
	/// </summary>
	private static void OnAudioRemoved(string pID)
	{
		AudioUnit mAudioUnit = GetAudioUnit(pID);
		mAudioUnit.onRemove -= new AudioUnit.OnRemove(OnAudioRemoved);
		_list.Remove(pID);
		Object.Destroy(mAudioUnit.gameObject);
		
		if (_list.Count <= 0)
		{
			Object.Destroy(_audioGM);
			_audioGM = null;
		}
	}
	
	public static bool IsSoundPlaying(string pID)
	{
		// Reports membership in the dictionary, not AudioSource state.
		if (_list.ContainsKey(pID))
		{
			return true;
		}
		return false;
	}
	
	private static void SetMute(AudioUnit.TYPE pType, bool pMute)
	{
		foreach (AudioUnit mAudioUnit in _list.Values)
		{
			if (mAudioUnit.type == pType)
				mAudioUnit.SetMute(pMute);
		}
	}
	
	public static bool IsMusicPlaying()
	{
		return IsSoundPlaying(MUSIC_ID);
	}
	
	private static AudioUnit GetAudioUnit(string pID)
	{
		if (!IsSoundPlaying(pID))
			return null;
		
		return _list[pID];
	}

	private static AudioClip GetRandomClip(AudioClip[] pClips)
	{
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1;
		// an empty array gives index 0 and the lookup throws.
		return pClips[Mathf.RoundToInt(Random.Range(0,pClips.Length))];
	}
	
	private static string GetRandomAudioName()
	{
		// Yields names from "Audio0" to "Audio10000".
		return "Audio" + Mathf.RoundToInt(Random.value * 10000);
	}
	
	private static Camera GetMainCamera()
	{
		if (Camera.main != null)
			return Camera.main;
		// Used when no camera is tagged as the main camera.
		return Camera.allCameras[0];
	}
}
