/*
 * Holds the tweens of a level-up effect, and TweenTriggerPlay starts all of them forward in one
 * call: the trigger's movement, scale and fade, the shine's fade and spin, and every flash fade.
 */
using UnityEngine;

public class LevelUpAnimContent : MonoBehaviour {

	/// <summary>
	/// トリガー
	/// </summary>
	[SerializeField]
	private TweenPosition levelUpTriggerTweenPos;
	[SerializeField]
	private TweenScale levelUpTriggerTweenScale;
	[SerializeField]
	private TweenAlpha levelUpTriggerTweenAlpha;

	/// <summary>
	/// シャイン(眩しい)
	/// </summary>
	[SerializeField]
	private TweenRotation levelUpShineRotation;
	[SerializeField]
	private TweenAlpha levelUpShineAlpha;

	[SerializeField]
	private TweenAlpha[] levelUpFlashAlpha;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public void TweenTriggerPlay()
	{
		levelUpTriggerTweenPos.PlayForward();
		levelUpTriggerTweenScale.PlayForward();
		levelUpTriggerTweenAlpha.PlayForward();
		levelUpShineAlpha.PlayForward();
		levelUpShineRotation.PlayForward();

		// Every flash tween assigned in the array is played, however many there are.
		foreach( TweenAlpha t in levelUpFlashAlpha ) 
		{
			t.PlayForward();
		}
	}

}
