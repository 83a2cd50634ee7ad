/*
 * Destroys the effect when a positive timer runs out and, if flagged, turns it to face the game
 * camera after the frame's other updates.
 */
using UnityEngine;

public class ActorEffect : MonoBehaviourBase
{
	public float timer;

	[SerializeField]
	private bool _IsBillboard;

	private void Update()
	{
		if (this.timer > 0f && (this.timer -= Time.deltaTime) <= 0f)
		{
			MonoBehaviour.Destroy(base.gameObject);
		}
	}

	private void LateUpdate()
	{
		if (this._IsBillboard)
		{
			this.MyTransform.LookAt(CameraManager.GameCamera.transform);
		}
	}
}
