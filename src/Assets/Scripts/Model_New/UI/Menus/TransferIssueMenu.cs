/*
 * Requires a non-empty answer before it opens TransferCompleteMenu in the Overlay slot. With an
 * empty answer the button press is ignored and no message is shown. The stop button destroys the
 * Overlay. The question label is not read or written here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * TransferIssueMenu
 * 引継発行メニュー
 */
public class TransferIssueMenu : UIBase
{
    [SerializeField] UILabel QuestionLabel; // 秘密の質問
    [SerializeField] UILabel AnswerInputLabel; // 答えをいれるやつ

	public TransferIssueMenu ()
    {}

	// 初期化処理
	public override IEnumerator OnOpenUI ()
    {
        Initialized = true;
        return base.OnOpenUI();
	}
	
	// Use this for initialization
	protected override void Awake ()
    {
	}

	// Update is called once per frame
	protected override void Update ()
    {
    }


    // 引き継ぎコード発行ボタン
    public void TransferCodePublicationButton()
    {
        // まだ入力されていない
        if(AnswerInputLabel.text.Length <= 0)
        {
            // The length check is done on the answer label's current text.
            return;
        }
        else
        {
            UIManager.LoadOverlay (
                "TransferCompleteMenu",
                "Overlay",
                null
            );
        }
    }


    // 閉じる
    public void StopButton()
    {
        UIManager.DestroyOverlay("Overlay");
    }
}
