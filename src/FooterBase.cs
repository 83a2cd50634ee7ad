using UnityEngine;

/// <summary>
/// フッター表示クラス
/// </summary>
public class FooterBase : UIBase
{
	//--------------------------------------
	/// <summary>
	/// Footerのタブボタン
	/// </summary>
	public enum FooterButtonEnum
	{
		/// <summary>
		/// Order matters: the six tab buttons come first, loops stop at Back, and DefaultFooter's
		/// btn array holds only Max - 2 entries.
		/// </summary>
		Dungeon,	// ダンジョンボタン
		Factory,	// 工房ボタン
		Devil,		// 悪魔ボタン
		Cloak,		// 装備ボタン
		Gacha,		// ガチャボタン
		Shop,		// ショップボタン
		Back,   	// タブ見えてない状態でFooterを表示したい時に使うボタン
		Home,		// 前の「戻る」ボタンのところにある「ホームへ」ボタン
		/// <summary>
		/// Count only, used to size arrays; never a real button.
		/// </summary>
		Max,
	}
	
	/// <summary>
	/// フッターボタン処理切替
	/// </summary>
	public enum FooterState
	{
		/// <summary>
		/// DefaultFooter leaves every button unchanged for All.
		/// </summary>
		All,			// 全て表示
		BackDelete,		// 「戻る」ボタンを削除
		HomeDelete,		// 「ホームへ」ボタン削除
		Home_Back_delete,	// 「ホームへ」＆「戻る」ボタン削除
	}
	
	/// <summary>
	/// When false, the open/close toggle and MoveFooter requests are ignored; setEnableFotter sets
	/// it.
	/// </summary>
	protected bool isEnable = true;
	
    /// <summary>
    /// フッタボタン機能ON/OFF
    /// </summary>
    /// <param name="flg">できる/できない</param>
    /// <param name="s">処理切替</param>
    public virtual void isEnableFooterButton(bool flg, FooterBase.FooterState s)
    {
    }
	
    /// <summary>
    /// Buttonを全て有効にする
    /// </summary>
	public virtual void enableButtonAll()
    {
    }
	
    /// <summary>
    /// 各フッタボタンからのコールバックを登録する
	/// タブボタン以外は，このコールバックで遷移先を指定する必要あり
    /// </summary>
 	/// <param name="_button">コールバックの対象ボタン</param>
 	/// <param name="_obj">GameObjct</param>
 	/// <param name="_method">コールバック関数</param>
    public virtual void SetButtonCallback(FooterBase.FooterButtonEnum _button, GameObject _obj, string _method)
    {
    }

    /// <summary>
    /// 各フッタボタンのコールバック情報をクリアする
    /// </summary>
    public virtual void ClearButtonCallback(FooterBase.FooterButtonEnum _button)
    {
    }

  	/// <summary>
    /// 各フッタボタンのコールバック情報をクリアする（全部一気に捨てる）
 	/// </summary>
	public virtual void ClearButtonCallbackAll()
    {
    }

	/// <summary>
	/// フッター全表示、全非表示
	/// </summary>
	/// <param name='flg'>
	/// 表示フラグ
	/// </param>
	public virtual void setEnableFotter(bool flg)
	{
	}
	
	/// <summary>
	/// フッター初期化
	/// </summary>
	public virtual void init()
	{
        // The default only logs; subclasses override it to do the setup.
        Debug.Log("初期化未設定");
	}
	
	/// <summary>
	/// フッターのフェードイン
	/// </summary>
	public virtual void fadeInFooter()
	{
        Debug.Log("フェードイン\u3000未設定");
	}
}
