/*
 * Shows the result screen after a code is redeemed. The static OpenTextType, set by the caller
 * before this overlay loads, decides which of the two text objects is visible when the menu opens.
 * From here the player can go to the present box overlay. Closing instead leads to the invitation
 * menu in the FriendTopMenu scene, and to the home menu anywhere else.
 */
using UnityEngine;
using System.Collections;

public class SerialCodeCompleteMenu : UIBase
{
    [SerializeField] private GameObject _textSerial;
    [SerializeField] private GameObject _textUserID;

    public enum TextType
    {
        Serial,     // シリアル
        UserID,     // ユーザーID
    };

    /// <summary>
    /// Static, so it is shared by every instance and must be set before LoadOverlay creates this
    /// menu; SerialCodeMenu sets it on success. It keeps its last value between openings and starts
    /// as Serial.
    /// </summary>
    static TextType openTextType = TextType.Serial;
    public static TextType OpenTextType
    {
        set { openTextType = value; }
        get { return openTextType; }
    }

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        
        // Runs before Initialized is set, so the sound and the choice of text happen while the
        // menu is still opening.
        this.InitMenu();
        
        this.Initialized = true;
        
        yield break;
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
    }
	
	// Update is called once per frame
	protected override void Update () {
	}

    private void InitMenu()
    {
        //SE再生
        SoundManager.PlaySEWithSeNo( SeNo.Finish, 0.0f, 1.0f, false );
        
        //入力タイプによってテキスト表示を変更する
        if (openTextType == TextType.Serial)
        {
            _textSerial.SetActive(true);
            _textUserID.SetActive(false);
        }
        else
        {
            _textSerial.SetActive(false);
            _textUserID.SetActive(true);
        }
    }

    public void OnClickedPresentBox()
    {
        //SE再生
        SoundManager.PlaySEWithSeNo( SeNo.Decide, 0.0f, 1.0f, false );
        
        // The current overlay is closed first so the present menu can load into the same "Overlay"
        // slot.
        UIManager.CloseOverlay("Overlay"); // Overlayを閉じる
        UIManager.LoadOverlay("PresentMenu", "Overlay"); // プレゼント箱を開く
    }

    public void OnClickedCloseButton()                                                     
    {
        // 閉じるボタンを押した時の処理
        //SE再生
        SoundManager.PlaySEWithSeNo( SeNo.Decide, 0.0f, 1.0f, false );
        UIManager.CloseOverlay("Overlay");

        // フレンド招待シーンなら、友達招待メニューを開く
        if( UIManager.GetCurentSceneName() == "FriendTopMenu" )
        {
            UIManager.LoadOverlay( "InvitationMenu", "Overlay" );
        }
        else
        {   //それ以外ならHomeに戻る
            UIManager.LoadOverlay("HomeRootMenu", "Overlay");
        }
    }
}
