using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * TransferAttentionMenu 
 * 引継確認メニュー
 */
public class TransferAttentionMenu : UIBase
{

    public TransferAttentionMenu () { }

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


    // [了解する]ボタンが押された
    public void OnClickButton()
    {
        UIManager.LoadOverlay (
            "TransferIssueMenu",
            "Overlay",
            null
        );
    }


    // 閉じる
    public void OnClickCancelButton()
    {
        // メニューを閉じる
        UIManager.DestroyOverlay("Overlay");
    }
}
