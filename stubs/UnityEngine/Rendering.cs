// Stand-in for Unity's renderers, particle systems and RenderSettings: they keep
// the state the code sets (materials, colours, playing) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[] { new Material() };
		bool own;	// material(s) read: the renderer's own copies of the materials set, as Unity makes them
		Material[] Own() { if (!own) for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]); own = true; return mats; }
		public bool enabled { get; set; } = true;
		public Material material { get { return Own().Length > 0 ? mats[0] : null; } set { sharedMaterial = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; } }
		public Material[] materials { get { return Own(); } set { sharedMaterials = value; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; own = false; } }
		/// <summary>
		/// Centred on the transform's position with lossyScale as its size, ignoring the mesh and
		/// the rotation, unlike Unity, whose renderer bounds are the world box around the drawn
		/// mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}


	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class ParticleSystem : Component
	{
		bool playing, paused;
		float t;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float playbackSpeed { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public float time { get { return t; } set { t = value; } }
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; paused = false; t = 0f; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; paused = false; if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { paused = true; if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// There are no particles here, so this turns false as soon as Stop is called, while
		/// Unity's IsAlive stays true until the emitted particles have died.
		/// </summary>
		public bool IsAlive(bool withChildren)
		{
			if (playing) return true;
			if (withChildren) foreach (ParticleSystem p in Children()) if (p.playing) return true;
			return false;
		}
		List<ParticleSystem> Children()
		{
			List<ParticleSystem> res = new List<ParticleSystem>();
			foreach (Component c in go.GetComponentsInChildren(typeof(ParticleSystem), true)) if (c != this) res.Add((ParticleSystem)c);
			return res;
		}
		internal override void EngineAwake() { if (playOnAwake) Play(false); }

		internal override void Tick(float dt)
		{
			if (!playing || paused) return;
			t += dt * playbackSpeed;
			if (!loop && t >= startDelay + duration + startLifetime) playing = false;
			else if (loop && t >= duration) t -= duration;
		}
	}
}
