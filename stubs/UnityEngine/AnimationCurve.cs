// Stand-in for Unity's AnimationCurve: a field NGUI's tweens hold; nothing evaluates it.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve { }
}
