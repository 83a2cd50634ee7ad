/*
 * A list button that carries a story id as its label text: SelectAdvMenu fills it through setData,
 * and a click reads the label back as a number, passes listed ids to AdventurePartMenu and
 * switches to that scene, while any other id only logs a warning.
 */
using UnityEngine;

public class AdventureSelectButton : MonoBehaviour {
	public int _num;
	public UILabel _label;
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
	
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
	
	}

	/// <summary>
	/// num is the row index given by the creating menu; title is shown as is and, from
	/// SelectAdvMenu, is the story id string that OnClickButton parses.
	/// </summary>
	public void setData(int num, string title){
		_num = num;
		_label.text = title;
	}

	public void OnClickButton(){
		
			// The label is parsed again for every comparison, so text that is not an integer
			// throws a FormatException here; the ids checked are the same ones SelectAdvMenu puts
			// on its buttons.
			if(int.Parse(_label.text) == 101
			|| int.Parse(_label.text) == 102
			|| int.Parse(_label.text) == 103
			|| int.Parse(_label.text) == 111
			|| int.Parse(_label.text) == 112
			|| int.Parse(_label.text) == 113
			|| int.Parse(_label.text) == 114
			|| int.Parse(_label.text) == 121
			|| int.Parse(_label.text) == 122
			|| int.Parse(_label.text) == 123
			|| int.Parse(_label.text) == 124
			|| int.Parse(_label.text) == 125
			|| int.Parse(_label.text) == 131
			|| int.Parse(_label.text) == 132
			|| int.Parse(_label.text) == 133
			|| int.Parse(_label.text) == 134
			|| int.Parse(_label.text) == 135
			|| int.Parse(_label.text) == 141
			|| int.Parse(_label.text) == 142
			|| int.Parse(_label.text) == 143
			|| int.Parse(_label.text) == 144
			|| int.Parse(_label.text) == 145
			|| int.Parse(_label.text) == 146
			|| int.Parse(_label.text) == 147
			|| int.Parse(_label.text) == 148
			|| int.Parse(_label.text) == 149
			|| int.Parse(_label.text) == 151
			|| int.Parse(_label.text) == 152
			|| int.Parse(_label.text) == 161
			|| int.Parse(_label.text) == 162
			|| int.Parse(_label.text) == 163
			|| int.Parse(_label.text) == 164
			|| int.Parse(_label.text) == 165)
		{
						AdventurePartMenu.changeClassData (int.Parse (_label.text));
						UIManager.NextScene ("AdventurePartMenu");
		}
		else
		{
						Debug.LogWarning (int.Parse (_label.text) + "のデータはまだ登録されていません。");
						return;
		}
	}
}
