// Stand-in for the NGUI asset's UIGrid: lays its active children out in a row of cells when asked.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	[SerializeField] float mCellWidth = 200f;

	public bool repositionNow;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(mCellWidth * i, 0f, child.localPosition.z);
			i++;
		}
	}
}
