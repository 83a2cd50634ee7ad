// Stand-in for the NGUI asset's UIWrapContent: reuses a scroll view's children as it scrolls.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
}
