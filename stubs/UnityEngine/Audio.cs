// Stand-in for Unity's AudioSource: it keeps what the code sets (clip, volume,
// loop, ...) and whether it plays; a clip without a length counts as 1 s. Nothing sounds.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float panStereo { get; set; }
		public float pan { get { return panStereo; } set { panStereo = value; } }
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { playing = true; paused = false; time = 0f; }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = false; paused = false; time = 0f; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }

		internal override void EngineAwake() { if (playOnAwake && clip != null && enabledFlag) Play(); }

		internal override void Tick(float dt)
		{
			if (!isPlaying) return;
			time += dt * pitch;
			float len = clip != null && clip.length > 0f ? clip.length : 1f;
			if (time < len) return;
			if (loop) time -= len;
			else Stop();
		}
	}
}
