// Stand-in for the NGUI asset's UIDragScrollView: lets a drag on this object move its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>
	/// No press or drag reaches the scroll view in this stub.
	/// </summary>
	public UIScrollView scrollView { get; set; }
}
