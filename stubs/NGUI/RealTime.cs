// Stand-in for the NGUI asset's RealTime: time that goes on when the game's time scale is changed.
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
