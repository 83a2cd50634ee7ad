// Stand-in for the NGUI asset's NGUITools: helper functions.
using UnityEngine;

public static class NGUITools
{
	// 自分か親のどれかに付いている T を探す
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] comps = t.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}
}
