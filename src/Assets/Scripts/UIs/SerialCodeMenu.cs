/*
 * Lets the player type a code, send it to the server, and wait for the result frame by frame. The
 * send button is enabled only while the label text holds at least 10 characters. Pressing it
 * starts the MenuDataModel.SendSerialCode coroutine, whose callback stores the returned code type,
 * and switches to WaitSendCode. Update then waits until the model is no longer connecting and
 * opens the error or completion overlay, setting the completion menu's text type first.
 */
using UnityEngine;
using System.Collections;

public class SerialCodeMenu : UIBase
{
    [SerializeField] private UIButton _sendButton;
    [SerializeField] private UILabel _serialLabel;
    [SerializeField] private UIInput _serialInput;

    enum Mode
    {
        Normal,
        WaitSendCode
    }

    /// <summary>
    /// Starts as Normal; only OnClickedEnterButton moves it to WaitSendCode, and only Update moves
    /// it back.
    /// </summary>
    Mode nowMode;

    /// <summary>
    /// Filled by the send callback and read by Update once the connection ends; SERIAL and REGIST
    /// choose the serial text, and every other type chooses the user ID text.
    /// </summary>
    CodeType successCodeType;

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        _sendButton.isEnabled = false;
        Initialized = true;
        yield break;
    }


    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        switch (nowMode)
        {
            case Mode.Normal:
                break;

            case Mode.WaitSendCode:
                // Checked every frame; the mask raised in SendSerialCodeAPI is lowered as soon as
                // IsConnect reports false, whatever the outcome.
                if (!MenuDataModel.Instance.IsConnect())
                {
                    UIManager.ConnectingMask(false);

                    if (MenuDataModel.Instance.IsError())
                    {
                        UIManager.CloseOverlay("Overlay");
                        UIManager.LoadOverlay("SerialCodeErrorMenu", "Overlay");
                    }
                    else
                    {
                        // 成功
                        if( successCodeType == CodeType.SERIAL || successCodeType == CodeType.REGIST )
                        {
                            SerialCodeCompleteMenu.OpenTextType = SerialCodeCompleteMenu.TextType.Serial;
                        }
                        else
                        {
                            SerialCodeCompleteMenu.OpenTextType = SerialCodeCompleteMenu.TextType.UserID;
                        }

                        UIManager.CloseOverlay("Overlay");
                        UIManager.LoadOverlay("SerialCodeCompleteMenu", "Overlay");
                    }

                    // Returning to Normal means the result overlay is opened only once per send.
                    nowMode = Mode.Normal;
                }
                break;
        }
    }

    public void OnClickedBackButton()
    {
        SoundManager.PlaySEWithSeNo( SeNo.Cancel, 0.0f, 1.0f, false );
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

    public void OnClickedEnterButton()
    {
        SendSerialCodeAPI();
        // From here on, Update polls IsConnect on each frame.
        nowMode = Mode.WaitSendCode;
    }

    public void OnTextSubmit()
    {
        // Counts the characters of the label, so a 9-character code keeps the button off and a
        // 10-character code turns it on; OnTextChange applies the same rule.
        if (_serialLabel.text.Length >= 10)
        {
            _sendButton.isEnabled = true;
        }
        else
        {
            _sendButton.isEnabled = false;
        }
    }

    public void OnTextChange()
    {
        if (_serialLabel.text.Length >= 10)
        {
            _sendButton.isEnabled = true;
        }
        else
        {
            _sendButton.isEnabled = false;
        }
    }

    // シリアルコードの送信開始
    private void SendSerialCodeAPI()
    {
        UIManager.ConnectingMask( true );
        
        StartCoroutine( MenuDataModel.Instance.SendSerialCode(
            _serialLabel.text, SendSerialCodeCallback ) );
    }

    // シリアルコード送信のコールバック
    private void SendSerialCodeCallback(SendSerialCodeResponseParam param)
    {
        this.successCodeType = param.code_type;
    }
}
