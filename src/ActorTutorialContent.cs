/*
 * One tutorial page. SetParam fills title, text and screenshot sprite, skipping any reference left
 * unassigned, and SetAtlas sets the atlas for the screenshot sprite. SetPage shows "now/max" and
 * reveals the close button only on the last page.
 */
using UnityEngine;

public class ActorTutorialContent : MonoBehaviour {

	[SerializeField]
	private UILabel _titleLabel;
	public UILabel TitleLabel { get { return _titleLabel; } }
	[SerializeField]
	private UILabel _textLabel;
	public UILabel TextLabel { get { return _textLabel; } }

	[SerializeField]
	private Transform _textTrans;
	public Transform TextTrans { get{ return _textTrans; } }

	[SerializeField]
	private UILabel _pageLabel;
	public UILabel PageLabel { get{ return _pageLabel; } }

	[SerializeField]
	private Transform _screenShotScaler;
	public Transform ScreenShotScaler { get { return _screenShotScaler; } }
	[SerializeField]
	private UISprite _screenShotSprite;
	public UISprite ScreenShotSprite { get { return _screenShotSprite; } }

	[SerializeField]
	private GameObject _closeButton;
	public GameObject CloseButton { get { return _closeButton; } }
	[SerializeField]
	private UILabel _closeButtonLabel;
	public UILabel CloseButtonLabel { get{ return _closeButtonLabel; } }

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	//ページ数変更
	public void SetPage( int now, int max )
	{
		// On the last page, say 3/3, the counter is hidden and the close button shown; on 2/3 the
		// label reads "2/3" and the button is hidden.
		if(now==max)
		{
			PageLabel.gameObject.SetActive(false);		
		}
		else
		{
			PageLabel.text = now.ToString() + "/" + max.ToString();
		}

		CloseButton.SetActive(now == max);
	}

	//テキスト＆スクリーンショット設定
	public void SetParam( string _title, string _text, string _screenShot )
	{
		if(TitleLabel!=null)
		{
			TitleLabel.text = _title;
		}

		if(TextLabel!=null)
		{
			TextLabel.text = _text;
		}

		if(ScreenShotSprite!=null)
		{
			ScreenShotSprite.spriteName = _screenShot;
			// Resizes the sprite to the native size of the newly named image.
			ScreenShotSprite.MakePixelPerfect();
		}
	}

	//テキスト設定
	public void SetParam( string _text)
	{
		if(TextLabel!=null)
		{
			TextLabel.text = _text;
		}
	}

	//アトラス指定
	public void SetAtlas( UIAtlas atlas )
	{
		if(ScreenShotSprite!=null)
		{
			ScreenShotSprite.atlas = atlas;
		}
	}
}
