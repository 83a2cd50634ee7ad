// Stand-in for the NGUI asset's UIButtonColor: a button's look by state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	[SerializeField] State mState = State.Normal;

	/// <summary>
	/// Setting state here changes no colour, unlike NGUI.
	/// </summary>
	public State state { get { return mState; } set { mState = value; } }
}
