// Stand-in for the NGUI asset's UITextList: a scrolling list of text lines, shown in its textLabel.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;

	List<string> mLines = new List<string>();

	public void Clear() { mLines.Clear(); UpdateVisibleText(); }

	public void Add(string text) { mLines.Add(text); UpdateVisibleText(); }

	void UpdateVisibleText() { if (textLabel != null) textLabel.text = string.Join("\n", mLines); }
}
