/*
 * Configures a one-button message popup from a SettingUIType value. The caller invokes
 * InitializeMenu after the popup exists. It sets the title and body text and rebinds the button so
 * that it destroys the Overlay. The cancel handler closes the Overlay and the destroy handler
 * destroys it. The stored _UIType is only read by the switch in InitializeMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * StoneShopMenuBase
 * 魔光石ポップアップ
 */
public class StoneShopMenuBase :  UIBase
{

    // UIの種類
    public enum SettingUIType
    {
        /// <summary>
        /// ShopError is pinned to 0, so ShopFinish is 1 and AttestationFinish is 2.
        /// </summary>
        ShopError = 0,              // ショップエラー
        ShopFinish,                 // 購入成功
        AttestationFinish,          // 年齢認証完了
    }

 
    // インスペクタ設定
    [SerializeField] UILabel _TitleLabel;               // タイトルラベル
    [SerializeField] UILabel _Label;                    // 文章ラベル
    [SerializeField] GameObject _Button;                // ボタン

    /// <summary>
    /// Neither before/after stone label is written by the code here.
    /// </summary>
    [SerializeField] UILabel _LabelSL;                  // 購入前所持魔石
    [SerializeField] UILabel _LabelSR;                  // 購入後所持魔石

    // 内部変数
    private StoneShopMenuBase.SettingUIType _UIType;            // UIの種類



    public StoneShopMenuBase() { }


    // 初期化処理
    public override IEnumerator OnOpenUI()
    {
        Initialized = true;
        // Initialized is set before the base enumerator is returned, so it is already true when
        // the caller starts iterating.
        return base.OnOpenUI();
    }


    protected override void Start () {
        base.Start();
    }


    // UITypeの設定
    public void InitializeMenu(SettingUIType setUIType)
    {
        // コピー
        _UIType = setUIType;

        // This value is written only into the ShopFinish message text.
        int myStone = 999;

        // 便利変数
        var ed = new EventDelegate();

        // All three cases set the body label height to 400 and point the button at
        // OnClickDestroyButton. Only the title and body strings differ.
        switch (_UIType)
        {
            case SettingUIType.ShopError:
                {
                    // タイトル入力
                    _TitleLabel.text = "魔光石購入エラー";
                    _Label.height = 400;
                    _Label.text = "魔光石を正常に購入することが\n出来ませんでした";

                    // ボタン入力
                    _Button.gameObject.GetComponent<UIButton>().onClick.Clear();
                    // The EventDelegate finds its handler by the method name string, so renaming
                    // OnClickDestroyButton breaks the button with no compile error.
                    ed.target = this;
                    ed.methodName = "OnClickDestroyButton";
                    _Button.gameObject.GetComponent<UIButton>().onClick.Add(ed);       
                }
                break;

            case SettingUIType.ShopFinish:
                {
                    // タイトル入力
                    _TitleLabel.text = "魔光石購入完了";
                    _Label.height = 400;
                    _Label.text = "ありがとうございます。\n魔光石は正常に購入されました。\n所持魔光石：" + myStone;

                    // ボタン入力
                    _Button.gameObject.GetComponent<UIButton>().onClick.Clear();
                    ed.target = this;
                    ed.methodName = "OnClickDestroyButton";
                    _Button.gameObject.GetComponent<UIButton>().onClick.Add(ed);
                }
                break;

            case SettingUIType.AttestationFinish:
                {
                    // タイトル入力
                    _TitleLabel.text = "年齢認証完了";
                    _Label.height = 400;
                    _Label.text = "ありがとうございます。\n年齢認証が完了しました。\n引き続きゲームをお楽しみください";

                    // ボタン入力
                    _Button.gameObject.GetComponent<UIButton>().onClick.Clear();
                    ed.target = this;
                    ed.methodName = "OnClickDestroyButton";
                    _Button.gameObject.GetComponent<UIButton>().onClick.Add(ed);
                }
                break;

            // An undefined enum value leaves the labels and button as they were, although _UIType
            // still stores it.
            default: break;
        }
    }


    // ［魔光石購入］ボタンが押された
	public void OnClickButton()
    {
    }


    // 閉じる
    public void OnClickCancelButton()
    {
        // メニューを閉じる
        UIManager.CloseOverlay("Overlay");
    }


    // 削除
    public void OnClickDestroyButton()
    {
        // メニューを削除
        UIManager.DestroyOverlay("Overlay");
    }
}
