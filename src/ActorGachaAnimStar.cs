/*
 * Plays a star burst animation. StartEffect restarts the scale, alpha, position and rotation
 * tweens on the main star and on the first N extra stars, where N is the additive count clamped to
 * the extra-star array length. SkipEffect snaps the main star to its resting pose, stops its
 * tweens and hides every extra star. Each animated object must carry all four tween components
 * plus, for the main star, a UISprite.
 */
using UnityEngine;

public class ActorGachaAnimStar : MonoBehaviour {

	[SerializeField]
	GameObject _starObject;
	GameObject StarObject{ get{ return _starObject; } }

	[SerializeField]
	GameObject[] _starAddObject;
	GameObject[] StarAddObject{ get{ return _starAddObject; } }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartEffect( int additive, float time )
	{
		GameObject obj = StarObject;
		StartTween( obj, time );

		// Clamp the count into 0..Length: additive 5 with 3 extra stars gives 3, and -1 gives 0,
		// so the loop never indexes past the array.
		int startNo = additive;
		if( startNo > StarAddObject.Length )
		{
			startNo = StarAddObject.Length;
		}
		else if( startNo < 0 )
		{
			startNo = 0;
		}

		for( int i = 0; i < startNo; i ++ )
		{
			obj = StarAddObject[i];
			StartTween( obj, time );
		}
	}

	/// <summary>
	/// Duration is set before ResetToBeginning so each tween restarts from its start values with
	/// the new length. The object is activated last, after all four tweens are rewound.
	/// </summary>
	void StartTween( GameObject obj, float time )
	{
		TweenScale tweenScale = obj.GetComponent<TweenScale>();
		tweenScale.duration = time;
		tweenScale.enabled = true;
		tweenScale.ResetToBeginning();

		TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
		tweenAlpha.duration = time;
		tweenAlpha.enabled = true;
		tweenAlpha.ResetToBeginning();

		TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
		tweenPosition.duration = time;
		tweenPosition.enabled = true;
		tweenPosition.ResetToBeginning();

		TweenRotation tweenRotation = obj.GetComponent<TweenRotation>();
		tweenRotation.duration = time;
		tweenRotation.enabled = true;
		tweenRotation.ResetToBeginning();

		obj.SetActive(true);
	}

	public void SkipEffect()
	{
		GameObject obj = StarObject;
		
		// Full alpha, zero offset, no rotation and unit scale are the star's final resting values.
		StarObject.GetComponent<UISprite>().alpha = 1.0f;
		StarObject.transform.localPosition = Vector3.zero;
		StarObject.transform.localRotation = Quaternion.identity;
		StarObject.transform.localScale = Vector3.one;

		// Disabling the tweens stops them from writing over the snapped values on later frames.
		TweenScale tweenScale = obj.GetComponent<TweenScale>();
		tweenScale.enabled = false;
		
		TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
		tweenAlpha.enabled = false;
		
		TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
		tweenPosition.enabled = false;
		
		TweenRotation tweenRotation = obj.GetComponent<TweenRotation>();
		tweenRotation.enabled = false;

		// Extra stars are hidden, not reset, so a skipped effect shows only the main star.
		foreach( GameObject value in StarAddObject )
		{
			value.SetActive( false );
		}
	}
}
