// Stand-in for Unity's Animator and Animation: they keep the parameters and the current state the
// code sets, and the state's normalizedTime advances with game time (a clip is taken as 1 s long
// unless an AnimationClip says otherwise). Nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class Avatar : Object { }


	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
		internal float len;
		public int nameHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return len; } }
		/// <summary>
		/// Always 1, whatever speed the state has in the controller.
		/// </summary>
		public float speed { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash(BaseName(name)) == hash; }
		static string BaseName(string name) { int d = name.LastIndexOf('.'); return d >= 0 ? name.Substring(d + 1) : "Base Layer." + name; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			// a stable hash of the name (Unity's is a CRC32 of the name)
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name ?? "")
			{
				crc ^= ch;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetFloat(string name, float v) { parameters[StringToHash(name)] = v; }
		public void SetFloat(int id, float v) { parameters[id] = v; }
		/// <summary>
		/// Damping is not done: the value is set at once, where Unity moves it toward the value
		/// over dampTime.
		/// </summary>
		public void SetFloat(string name, float v, float dampTime, float deltaTime) { SetFloat(name, v); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { object v; return parameters.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int v) { parameters[StringToHash(name)] = v; }
		public void SetInteger(int id, int v) { parameters[id] = v; }
		public void SetBool(string name, bool v) { parameters[StringToHash(name)] = v; }
		public void SetBool(int id, bool v) { parameters[id] = v; }
		// a trigger starts the state named like it (the controller's transitions are unknown)
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { parameters[id] = true; Play(id); }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			AnimatorStateInfo s = new AnimatorStateInfo();
			s.hash = stateNameHash;
			// Unity's negative-infinity default leaves a state that is already playing where it
			// is; here every Play starts the state again at 0.
			s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			s.len = 1f;
			layers[layer < 0 ? 0 : layer] = s;
		}
		/// <summary>
		/// No blending: the state switches at once, so IsInTransition is false and the next state
		/// info is empty.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo s;
			if (!layers.TryGetValue(layerIndex, out s)) { s.len = 1f; layers[layerIndex] = s; }
			return s;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void Update(float deltaTime) { Tick(deltaTime); }

		internal override void Tick(float dt)
		{
			if (!enabledFlag) return;
			foreach (int k in new List<int>(layers.Keys))
			{
				AnimatorStateInfo s = layers[k];
				s.time += dt * speed / (s.len > 0f ? s.len : 1f);
				layers[k] = s;
			}
		}
	}


	public sealed class AnimationState
	{
		internal Animation owner;
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
		public float length { get { return clip != null && clip.length > 0f ? clip.length : 1f; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		// the default clip has its state, as a clip in the Animation's list does
		public AnimationState this[string name] { get { return State(name, clip != null && clip.name == name); } }

		AnimationState State(string name, bool make)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			if (!make) return null;
			AnimationState n = new AnimationState();
			n.owner = this;
			n.name = name;
			states.Add(n);
			return n;
		}
		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.enabled; }
		public bool Play() { return Play(clip != null ? clip.name : (states.Count > 0 ? states[0].name : "")); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode)
		{
			if (string.IsNullOrEmpty(animation)) return false;
			// Every state stops whatever the PlayMode and layer, where Unity's StopSameLayer stops
			// only that layer.
			foreach (AnimationState o in states) o.enabled = false;
			// An unknown name still gets a new state and true, where Unity returns false for a
			// clip it does not hold.
			AnimationState s = State(animation, true);
			s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			if (!isPlaying || queue == QueueMode.PlayNow) Play(animation);
			else pendingQueue.Add(animation);
			return State(animation, true);
		}
		readonly List<string> pendingQueue = new List<string>();
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } pendingQueue.Clear(); }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.enabled = false; s.time = 0f; } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		internal override void Tick(float dt)
		{
			if (!enabledFlag) return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (s.time >= s.length && (w == WrapMode.Once || w == WrapMode.Default))
				{
					s.enabled = false;
					s.time = 0f;
					if (pendingQueue.Count > 0) { string n = pendingQueue[0]; pendingQueue.RemoveAt(0); Play(n); }
				}
			}
		}
	}
}
