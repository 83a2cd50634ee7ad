/*
 * Wraps one AudioSource for background music and remembers the volume passed to Play. That stored
 * volume is the base for rate changes and fades. Play, Stop and FadeStop cancel any running fade
 * first, so an earlier fade cannot keep lowering a newly started track.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// BGM を鳴らすチャンネル（SoundManager の子 BGMChannelPrimary / BGMChannelSecondary）
/// </summary>
public class BGMChannel : MonoBehaviour
{
	private AudioSource _Source;
	private float _Volume;

	public AudioSource Source
	{
		get { return _Source; }
	}

	private void Awake()
	{
		// Uses the AudioSource already on the object, or adds one if there is none.
		_Source = GetComponent<AudioSource>();
		if (_Source == null)
		{
			_Source = gameObject.AddComponent<AudioSource>();
		}
	}

	public void Play(AudioClip _clip, float _volume, bool _isLoop, float _delay, float _pitch, float _pan)
	{
		StopAllCoroutines();
		_Volume = _volume;
		_Source.clip = _clip;
		_Source.volume = _volume;
		_Source.loop = _isLoop;
		_Source.pitch = _pitch;
		_Source.pan = _pan;
		if (_delay > 0.0f)
		{
			_Source.PlayDelayed(_delay);
		}
		else
		{
			_Source.Play();
		}
	}

	public void Stop()
	{
		StopAllCoroutines();
		_Source.Stop();
	}

	public void Pause()
	{
		_Source.Pause();
	}

	public void UnPause()
	{
		_Source.UnPause();
	}

	/// <summary> 再生時の音量に掛ける割合（ジングル中は半分など） </summary>
	public void SetVolumeRate(float _rate)
	{
		// Scales the stored base, so rates do not compound: a base of 0.8 at rate 0.5 gives 0.4,
		// and rate 1 restores 0.8.
		_Source.volume = _Volume * _rate;
	}

	/// <summary> フェードアウトして止める </summary>
	public void FadeStop(float _time)
	{
		StopAllCoroutines();
		StartCoroutine(FadeStopCoroutine(_time));
	}

	private IEnumerator FadeStopCoroutine(float _time)
	{
		// Volume falls linearly. With 2 seconds, it is three quarters of the base after 0.5
		// seconds. A time of zero or less skips the loop and stops at once.
		for (float time = 0.0f; time < _time; time += Time.deltaTime)
		{
			_Source.volume = _Volume * (1.0f - time / _time);
			yield return null;
		}
		_Source.Stop();
	}
}
