/*
 * Drop-down selector. The default label toggles the item list, choosing an item copies its text to
 * the label and closes the list, and a tap elsewhere closes it.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

	[SerializeField] private GameObject _ContentList;
	[SerializeField] private UILabel _DefaultSelectLabel;
	[SerializeField] private UIPanel _ScrollView;

	#region mono function
	void Start () {
		// Puts the list panel one depth above its parent's panel so the list draws over it. This
		// requires a parent with a UIPanel.
		_ScrollView.depth = transform.parent.GetComponent<UIPanel>().depth + 1;
	}
	#endregion
	#region OnClick
	public void OnClickDefaultSelect()
	{
		if (_ContentList.activeSelf)
		{
			_ContentList.SetActive(false);
		}
		else
		{
			_ContentList.SetActive(true);
		}
	}

	public void OnClickItem(UILabel label)
	{
		_DefaultSelectLabel.text = label.text;
		_ContentList.SetActive(false);
	}

	//ポップアップ以外をタップすると閉じる
	public void OnClickItemOther()
	{
		_ContentList.SetActive(false);
	}
	#endregion
}
