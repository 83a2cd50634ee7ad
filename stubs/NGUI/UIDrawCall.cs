// Stand-in for the NGUI asset's UIDrawCall: what a widget is drawn with (its material) and the
// clipping kinds of a panel. Nothing is drawn.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }

	public Material dynamicMaterial;
}
