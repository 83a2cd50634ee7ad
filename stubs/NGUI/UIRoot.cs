// Stand-in for the NGUI asset's UIRoot: the top of the UI, which scales it to the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// UI の高さ（ピクセルのまま使う）
	public int activeHeight { get { return Screen.height; } }
}
