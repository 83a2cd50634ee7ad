// Stand-in for the NGUI asset's UITextList: a scrolling list of text lines.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	List<string> mLines = new List<string>();

	public void Clear() { mLines.Clear(); }

	public void Add(string text) { mLines.Add(text); }
}
