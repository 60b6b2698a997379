/*
 * Plays effects and looped music through two AudioSources the component adds to itself. The
 * Instance property finds an existing SoundManager or creates one.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public AudioClip _backgroundMusic;

	private static SoundManager _instance;
	private AudioSource _fxSource;
	private AudioSource _musicSource;

	public static SoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if (_instance == null)
				{
					_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		// The newest Awake replaces any earlier instance.
		_instance = this;
		_fxSource = gameObject.AddComponent<AudioSource>();
		_musicSource = gameObject.AddComponent<AudioSource>();
	}

	//! plays an effect at Global.Fx, on source if given, after delay seconds
	public void PlaySound(AudioClip clip, AudioSource source = null, float delay = 0.0f)
	{
		if (delay > 0.0f)
		{
			// Waits in a coroutine, then plays through PlaySound with no delay.
			StartCoroutine(PlayDelayed(clip, source, delay));
			return;
		}
		AudioSource target = source != null ? source : _fxSource;
		// The volume is set on every play, so a changed Global.Fx takes effect on the next sound.
		target.volume = Global.Fx;
		target.PlayOneShot(clip);
	}

	IEnumerator PlayDelayed(AudioClip clip, AudioSource source, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaySound(clip, source);
	}

	public void PlayBackgroundAudio()
	{
		_musicSource.clip = _backgroundMusic;
		_musicSource.loop = true;
		_musicSource.volume = Global.Volume;
		// A call while music is already playing leaves it running instead of restarting it.
		if (!_musicSource.isPlaying)
		{
			_musicSource.Play();
		}
	}
}
