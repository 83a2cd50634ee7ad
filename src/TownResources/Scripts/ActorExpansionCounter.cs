/*
 * Shows a numeric badge whose frame widens with the number of digits. SetNumber hides the badge
 * for values of zero or less. For longer numbers it shifts the frame left by 8 and widens it by 16
 * per extra digit: 123 gives x=-16 and width 46+32=78. SetDispFrame shows the frame without the
 * number, and a later SetNumber shows the number label again.
 */
using UnityEngine;

public class ActorExpansionCounter : MonoBehaviour {

	[SerializeField]
	private UISprite _frameSprite;
	private UISprite FrameSprite{get{return (this._frameSprite);}}

	[SerializeField]
	private UILabel _numberLabel;
	private UILabel NumberLabel{get{return (this._numberLabel);}}


	public void SetNumber(int _num)
	{
		const int FontSize = 16;
		
		gameObject.SetActive( (_num > 0) );
		
		string num = _num.ToString();
		int sLength = num.Length -1;

		this.FrameSprite.transform.localPosition = new Vector3(((-FontSize/2)*sLength),0,0);
		this.FrameSprite.width = 46 +(FontSize * sLength);
		this.NumberLabel.text = num;
		NumberLabel.gameObject.SetActive(true);
	}

	public void SetDispFrame(bool sw)
	{
		if(sw)
		{
			this.gameObject.SetActive(true);
			this.NumberLabel.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
