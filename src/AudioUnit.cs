using UnityEngine;
using System.Collections;

/// <summary>
/// This class is part of the fgAudio system and handles each seperate sound/music instance
/// You should always prefer using the methods in fgAudio instead of messing with this class.
/// This class is for internal use only
/// </summary>
public class AudioUnit : MonoBehaviour {
	
	public delegate void OnRemove(string pID);
	public event OnRemove onRemove;
	
	public string id = string.Empty;
	public AudioUnit.TYPE type;
	
	private float _volume = 1f;
	private bool _remove = false;
	private bool _isMute = false;

	public AudioSource audioSource;
	
	public enum TYPE
	{
		SOUND,
		MUSIC
	}
	
	void Start()
	{
		StartCoroutine("RemoveWhenFinishedPlaying");
	}
	
	/// <summary>
	/// fgAudio assigns audioSource right after AddComponent, before Start runs, so the clip length
	/// can be read here.
	/// </summary>
	IEnumerator RemoveWhenFinishedPlaying()
	{
		yield return new WaitForSeconds(audioSource.clip.length);
		Remove();
	}
	
	// Fading
	private bool _stop = false;
	private float _stopTimer = 0;
	private float _stopTime = 0;
	
	void Update()
	{
		if (_stop)
		{
			_stopTimer -= Time.deltaTime;
			_stopTimer = Mathf.Max(0, _stopTimer);

			float fade = _stopTimer / _stopTime;
			SetVolume(_volume * fade);
			if (_stopTimer <= 0)
			{
				Remove();
				_stop = false;
			}
		}
	}
	
	public void Stop(float pFadeTime)
	{
		_stop = true;
		_stopTimer = _stopTime = pFadeTime;
	}
	
	/// <summary>
	/// While muted the call is ignored, so _volume keeps the level that SetMute(false) restores.
	/// </summary>
	public void SetVolume(float pVolume)
	{
		if (_isMute)
			return;
		
		_volume = pVolume;
		audioSource.volume = _volume;
	}
	
	public void SetMute(bool pMute)
	{
		if (pMute)
		{
			_isMute = true;
			audioSource.volume = 0;
		}
		else
		{
			_isMute = false;
			audioSource.volume = _volume;
		}
	}
	
	/// <summary>
	/// Guarded so onRemove fires at most once, even though both the clip-end coroutine and a
	/// finished fade call this.
	/// </summary>
	private void Remove()
	{
		if (_remove)
			return;
		
		if (onRemove != null)
			onRemove(id);
		
		_remove = true;
	}
}
