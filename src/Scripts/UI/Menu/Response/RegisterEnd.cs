/*
 * Hides its own game object when the dark backdrop outside the frame is tapped.
 */
using UnityEngine;

public class RegisterEnd : MonoBehaviour
{
	private bool enableOutOfFrameTouch = true;


	//黒背景場外タップ
	public void OnTapedOutOfFrame()
	{
		if (!this.enableOutOfFrameTouch) return;
		gameObject.SetActive(false);

	}
}
