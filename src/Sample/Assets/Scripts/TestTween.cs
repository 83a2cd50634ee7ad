/*
 * Plays a one-shot scale pulse on the object when Space is pressed, driven each frame by the sine
 * of theta.
 */
using UnityEngine;

public class TestTween :MonoBehaviourBase {

	private Transform trans;
	private bool isTween;
	private float theta;
	
	[SerializeField] private float Speed = 1000;
	[SerializeField] private float Scale = 0.5f;

	// Use this for initialization
	void Start () {
		trans = transform;
		isTween = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (!isTween) {
			if (Input.GetKeyDown(KeyCode.Space)) {
				StartTween();
			}
		} else {

			float scale = 1;
			// At the default Speed of 1000, theta passes 180 after about 0.18 s, with scale
			// peaking at 1.5 when theta is 90; after that, scale is set back to 1.
			if ((theta += Time.deltaTime * Speed) > 180) {
				isTween = false;
			} else {
				scale += Mathf.Sin(theta * Mathf.Deg2Rad) * Scale;
			}

			trans.localScale = new Vector3(scale, scale, scale);

		}

	}

	public void StartTween() {
		isTween = true;
		theta = 0;
	}
}
