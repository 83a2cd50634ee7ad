using UnityEngine;

public class LevelUpFinishAnim : MonoBehaviour {

	[SerializeField]
	private TweenScale scale;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnFinishAnim()
	{
		scale.PlayForward ();
	}
}
