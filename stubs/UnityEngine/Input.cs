// Stand-in for Unity's Input: keys, buttons, axes, the mouse and touches come from a queue that the
// player (or a test) fills; otherwise nothing is pressed. PlayerLoop.Frame advances it once a frame.
//   Input.PressKey(name, frames)     holds a KeyCode name ("Space", "UpArrow"), a button ("Fire1",
//                                    "Jump") or an axis direction ("Horizontal+", "Vertical-")
//                                    for the next N frames.
//   Input.Touch(pos, frames)         a finger (and mouse button 0) down at pos for N frames, then up.
//   Input.Drag(from, to, frames)     a finger down at from, moved to to over N frames, then up.
// Pointer gestures queue one after another; keys start at the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		class Step { public HashSet<string> keys = new HashSet<string>(); public bool down; public Vector2 pos; }
		static readonly List<Step> timeline = new List<Step>();
		static int pointerEnd;
		static Step cur = new Step(), prev = new Step();
		static Vector3 mouse;

		public static void PressKey(string name, int frames)
		{
			for (int i = 0; i < frames; i++) At(i).keys.Add(name);
		}
		public static void Touch(Vector2 pos, int frames) { Drag(pos, pos, frames); }
		public static void Drag(Vector2 from, Vector2 to, int frames)
		{
			if (frames < 1) frames = 1;
			for (int i = 0; i < frames; i++)
			{
				Step s = At(pointerEnd + i);
				s.down = true;
				s.pos = frames == 1 ? to : Vector2.Lerp(from, to, i / (float)(frames - 1));
			}
			At(pointerEnd + frames).pos = to;
			pointerEnd += frames + 1;
		}
		static Step At(int i)
		{
			while (timeline.Count <= i) timeline.Add(new Step());
			return timeline[i];
		}

		internal static void Advance()
		{
			prev = cur;
			if (timeline.Count > 0) { cur = timeline[0]; timeline.RemoveAt(0); }
			else cur = new Step();
			if (pointerEnd > 0) pointerEnd--;
			if (cur.down || prev.down) mouse = cur.down ? (Vector3)cur.pos : (Vector3)prev.pos;
			if (!cur.down && prev.down) cur.pos = prev.pos;
		}
		internal static void Reset()
		{
			timeline.Clear();
			pointerEnd = 0;
			cur = new Step();
			prev = new Step();
			mouse = Vector3.zero;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && cur.down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && cur.down && !prev.down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !cur.down && prev.down; }

		public static int touchCount { get { return cur.down || prev.down ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new UnityException("Index out of bounds.");
			Touch t = new Touch();
			t.fingerId = 0;
			t.tapCount = 1;
			t.deltaTime = Time.unscaledDeltaTime;
			t.position = cur.down ? cur.pos : prev.pos;
			t.deltaPosition = cur.down && prev.down ? cur.pos - prev.pos : Vector2.zero;
			if (!cur.down) t.phase = TouchPhase.Ended;
			else if (!prev.down) t.phase = TouchPhase.Began;
			else t.phase = t.deltaPosition.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
			return t;
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new Touch[] { GetTouch(0) }; } }

		public static bool GetKey(KeyCode key) { return Held(cur, key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return Held(cur, key.ToString()) && !Held(prev, key.ToString()); }
		/// <summary>
		/// Compares against the queued names without regard to case, so "space" finds "Space" but
		/// Unity's key name "up" does not find "UpArrow". An unknown name gives false here, where
		/// Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return Held(cur, name); }
		public static bool GetKeyDown(string name) { return Held(cur, name) && !Held(prev, name); }
		/// <summary>
		/// Any name is accepted here; Unity throws an ArgumentException for a button that is not
		/// set up in its input settings.
		/// </summary>
		public static bool GetButtonDown(string name) { return Held(cur, name) && !Held(prev, name); }
		public static bool anyKeyDown
		{
			get
			{
				foreach (string k in cur.keys) if (!prev.keys.Contains(k)) return true;
				return GetMouseButtonDown(0);
			}
		}
		static bool Held(Step s, string name)
		{
			foreach (string k in s.keys)
				if (string.Equals(k, name, System.StringComparison.OrdinalIgnoreCase)) return true;
			return false;
		}

		/// <summary>
		/// Returns the raw -1, 0 or 1 at once, unlike Unity, whose GetAxis eases keyboard axes
		/// toward that value over several frames.
		/// </summary>
		public static float GetAxis(string axis) { return GetAxisRaw(axis); }
		public static float GetAxisRaw(string axis)
		{
			float v = 0f;
			if (Held(cur, axis + "+")) v += 1f;
			if (Held(cur, axis + "-")) v -= 1f;
			if (axis == "Horizontal") v += (Held(cur, "RightArrow") ? 1f : 0f) - (Held(cur, "LeftArrow") ? 1f : 0f);
			if (axis == "Vertical") v += (Held(cur, "UpArrow") ? 1f : 0f) - (Held(cur, "DownArrow") ? 1f : 0f);
			return Mathf.Clamp(v, -1f, 1f);
		}
	}
}
