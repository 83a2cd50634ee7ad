/*
 * Keeps a danger icon facing the game camera and hides its child icon while paused or while an
 * overlay is open. It destroys itself once a positive timer counts down; a timer of zero or less
 * never expires.
 */
using UnityEngine;

public class ActorDangerIcon : MonoBehaviourBase
{
	public float timer;

	private GameObject iconObject;

	private void Start()
	{
		this.iconObject = base.transform.FindChild("danger_icon").gameObject;
	}

	private void Update()
	{
		base.gameObject.transform.LookAt(SingletonBehaviourBase<InputManager>.Instance.GameCamera.transform);
		if (this.timer > 0f && (this.timer -= Time.deltaTime) <= 0f)
		{
			MonoBehaviour.Destroy(base.gameObject);
		}
		if (this.iconObject != null)
		{
			this.iconObject.SetActive(!Pauser.IsPause && UIManager.overLayCnt == 0);
		}
	}
}
