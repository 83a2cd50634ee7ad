/*
 * Plays each sound on the first AudioSource that is not playing, and adds a new one when all are
 * busy, so the pool only grows. Play returns the source it used so the caller can control it. Stop
 * ends every source holding a given clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 効果音・ジングルを鳴らすチャンネル（SoundManager の子 SEChannel）
/// 空いている AudioSource で鳴らし、全て使用中なら AudioSource を足す
/// </summary>
public class SEChannel : MonoBehaviour
{
	private List<AudioSource> _Sources = new List<AudioSource>();

	private void Awake()
	{
		// Starts with the AudioSources already on the object.
		_Sources.AddRange(GetComponents<AudioSource>());
	}

	private AudioSource GetUseSource()
	{
		foreach (AudioSource source in _Sources)
		{
			if (!source.isPlaying)
			{
				return source;
			}
		}
		AudioSource added = gameObject.AddComponent<AudioSource>();
		_Sources.Add(added);
		return added;
	}

	public AudioSource Play(AudioClip _clip, float _volume, bool _isLoop, float _delay)
	{
		AudioSource source = GetUseSource();
		source.clip = _clip;
		source.volume = _volume;
		source.loop = _isLoop;
		if (_delay > 0.0f)
		{
			source.PlayDelayed(_delay);
		}
		else
		{
			source.Play();
		}
		return source;
	}

	public void Stop(AudioClip _clip)
	{
		foreach (AudioSource source in _Sources)
		{
			// Every source holding the clip is stopped, including several copies of the same
			// sound.
			if (source.clip == _clip)
			{
				source.Stop();
			}
		}
	}

	public void StopAll()
	{
		foreach (AudioSource source in _Sources)
		{
			source.Stop();
		}
	}
}
