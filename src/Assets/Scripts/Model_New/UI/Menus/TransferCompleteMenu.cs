using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * TransferCompleteMenu 
 * 引継完了メニュー
 */
public class TransferCompleteMenu : UIBase
{
    [SerializeField]private UILabel _CodeLabel;     // 引継コードラベル

    public TransferCompleteMenu () { }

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


    // 閉じる
    public void OnClickCloseButton()
    {
        // メニューを削除
        UIManager.DestroyOverlay("Overlay");
    }
}
