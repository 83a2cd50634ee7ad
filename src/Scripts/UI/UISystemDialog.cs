/*
 * A single reusable system dialog that shows one message at a time and queues the rest. OpenDialog
 * drops a message that is already queued or showing, then enqueues it. It starts OnOpenUI only
 * when the dialog is closed and this is the only entry. Button handlers call the stored callback
 * with their BUTTON_ code. CloseDialog then either loads the next queued message into the open
 * dialog or, with none left, runs OnCloseUI, which clears the state and releases the button mask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives one of the BUTTON_ constants.
/// </summary>
public delegate void DialogCallBack(int buttonType);

public class DialogData {
	public int dispType;
	public string strMsg;
	public DialogCallBack callBack;
	public bool dispGrey;
}

public class UISystemDialog : UIBase {
	/// <summary>
	/// Values for dispType, read by dispButtonType. MENU_NONE falls to its default case and hides
	/// every button.
	/// </summary>
	public const int MENU_OK        = 0;
	public const int MENU_YESNO     = 1;
	public const int MENU_OFF_LINE  = 2;
	public const int MENU_NONE      = 3;
	
	public const int BUTTON_NONE  = 0;
	public const int BUTTON_OK    = 1;
	public const int BUTTON_YES   = 2;
	public const int BUTTON_NO    = 3;
	public const int BUTTON_LINK  = 4;
	
	private Transform _Transform;
	private UILabel txtMsg;
	private GameObject ButtonYes;
	private GameObject ButtonNo;
	private GameObject ButtonOK;
	private GameObject ButtonLink;
	private GameObject OffLineMsgWindow;
	private UISprite GreyPanel;
	private int dispType;
	private string strMsg;
	private DialogCallBack callBack;
	private bool dispGrey;
	/// <summary>
	/// True from OnOpenUI until OnCloseUI. It lets StackOpenDialog update an open dialog in place.
	/// </summary>
	private bool isOpenDialog = false;
	/// <summary>
	/// Messages waiting in dialog_list, used to reject duplicates. Messages must be non-null
	/// because they are dictionary keys.
	/// </summary>
	private Dictionary<string, int> dialog_code = new Dictionary<string, int>();
	private Queue<DialogData> dialog_list = new Queue<DialogData>();

	protected override void Awake() {
		base.Awake();
		_Transform = transform;
		// These child paths must exist under this object.
		txtMsg = _Transform.FindChild("Message/Label").GetComponent<UILabel>();
		OffLineMsgWindow = _Transform.FindChild("OffLineMessage").gameObject;
		ButtonYes = _Transform.FindChild("ButtonYes").gameObject;
		ButtonNo  = _Transform.FindChild("ButtonNo").gameObject;
		ButtonOK  = _Transform.FindChild("ButtonOK").gameObject;
		ButtonLink= _Transform.FindChild("ButtonLink").gameObject;
		GreyPanel = _Transform.FindChild("Sprite").GetComponent<UISprite>();
		
		// The grey panel starts fully transparent, and the offline layout is preset with an empty
		// message.
		Color _color = GreyPanel.color;
		_color.a = 0;
		GreyPanel.color = _color;
		
		dispButtonType(MENU_OFF_LINE);
		dispMessage(string.Empty, MENU_OFF_LINE);
	}
	
	protected override void Start() {
		base.Start();
		Initialized = true;
	}
	
	protected override void Update() {
		base.Update();
		if(!Initialized) return;
	}
	
	protected override void LateUpdate () {
	}
	
	protected override void OnEnable () {
	}
	
	protected override void OnDisable () {
	}
	
	protected override void OnDestroy () {
	}
	
	public override void Hide () {
		base.Hide();
	}
	public override void Show () {
		base.Show();
	}
	public override IEnumerator OnOpenUI()
	{
		isOpenDialog = true;
		Show();
		
		dispButtonType(dispType);
		dispMessage(strMsg, dispType);
		
		Color _color = GreyPanel.color;
		// With dispGrey the backdrop is half transparent; otherwise it is opaque.
		if(dispGrey) {
			_color.a = 0.5f;
		} else {
			_color.a = 1.0f;
		}
		GreyPanel.color = _color;
		g_Panel.alpha = 1;
		yield break;
	}
	
	public override IEnumerator OnCloseUI()
	{
		g_Panel.alpha = 0;
		
		// Clearing strMsg lets the same message be opened again later.
		strMsg = null;
		callBack = null;
		
		Hide();
		isOpenDialog = false;
		UIManager.ButtonMask(false);
		
		yield break;
	}
	
	/// <summary>
	/// ダイアログ表示
	/// </summary>
	public void OpenDialog(int _type, string _msg, DialogCallBack _callback = null, bool _grey = true) {
		//同じメッセージは無視する
		if (dialog_code.ContainsKey(_msg) || strMsg == _msg) return;

		// Example: A, opened while the dialog is closed, shows at once. B, opened while A shows,
		// is queued. OK on A calls A's callback, then CloseDialog puts B in place. OK on B finds
		// the queue empty, so the dialog closes.
		DialogData d = new DialogData ();
		d.dispType = _type;
		d.strMsg = _msg;
		d.callBack = _callback;
		d.dispGrey = _grey;

		dialog_list.Enqueue(d);
		dialog_code.Add (d.strMsg, dialog_code.Count);

		//まだ表示がされていない場合（必ずDialogは表示されていなくてはならない）
		//これも同時に行われている場合もある
		if(!isOpenDialog && dialog_list.Count == 1)
		{
			//リストから取り出して表示
			d = dialog_list.Dequeue();
			// The entry just queued is taken straight back out, so an immediately shown message
			// does not stay marked as waiting.
			dialog_code.Remove(d.strMsg);
			dispType = d.dispType;
			strMsg = d.strMsg;
			callBack = d.callBack;
			dispGrey = d.dispGrey;
			dialog_list.TrimExcess();
			
			UIManager.SetCoroutine(OnOpenUI());
		}
	}

	/// <summary>
	/// ダイアログを閉じる場合はここを呼び出す
	/// こっちに関しては、オーバーレイは表示されっぱなしになるから、入れ替える
	/// </summary>
	private bool StackOpenDialog() {
		if (dialog_list.Count > 0) {
			DialogData d = dialog_list.Dequeue();
			dialog_code.Remove(d.strMsg);

			dispType = d.dispType;
			strMsg = d.strMsg;
			callBack = d.callBack;
			dispGrey = d.dispGrey;
			dialog_list.TrimExcess();

			// When the dialog is already open, the next message is applied directly instead of
			// replaying OnOpenUI.
			if(!isOpenDialog)
			{	UIManager.SetCoroutine(OnOpenUI());	}
			else
			{
				dispButtonType(dispType);
				dispMessage(strMsg, dispType);

				Color _color = GreyPanel.color;
				if (dispGrey) {
					_color.a = 0.5f;
				} else {
					_color.a = 1f;
				}
				GreyPanel.color = _color;
			}

			return true;
		}
		return false;
	}

	public void CloseDialog() {
		//StackOpenDialogで戻り値falseを受け取った場合は、表示されているオーバーレイを全て消す
		if (!StackOpenDialog()){
			UIManager.SetCoroutine(OnCloseUI());
		}
	}
	
	private void dispButtonType(int type)
	{		
		switch(type) {
			case MENU_OK:
				ButtonYes.SetActive(false);
				ButtonNo.SetActive(false);
				ButtonOK.SetActive(true);
				ButtonLink.SetActive(false);
				OffLineMsgWindow.SetActive(false);
				break;
			case MENU_YESNO:
				ButtonYes.SetActive(true);
				ButtonNo.SetActive(true);
				ButtonOK.SetActive(false);
				ButtonLink.SetActive(false);
				OffLineMsgWindow.SetActive(false);
				break;
			case MENU_OFF_LINE:
				ButtonYes.SetActive(true);
				ButtonNo.SetActive(true);
				ButtonOK.SetActive(false);
				ButtonLink.SetActive(true);
				OffLineMsgWindow.SetActive(true);
				break;
			default:
				ButtonYes.SetActive(false);
				ButtonNo.SetActive(false);
				ButtonOK.SetActive(false);
				ButtonLink.SetActive(false);
				OffLineMsgWindow.SetActive(false);
				break;
		}
	}
	
	private void dispMessage(string msg, int type)
	{
		// Non-empty messages are also written to the log.
		if(msg != null && msg.Length > 0) {
			Debug.Log("" + msg);
		}
		txtMsg.text = msg;
	}
	
	public void OnClickButtonOK()
	{
		// The callback runs before CloseDialog. A new dialog it opens is therefore queued, behind
		// any already waiting, and shown by the closes that follow.
		if(callBack != null) {
			callBack(BUTTON_OK);
		}
		CloseDialog();
	}
	
	public void OnClickButtonYes()
	{
		if(callBack != null) {
			callBack(BUTTON_YES);
		}
		CloseDialog();
	}
	
	public void OnClickButtonNo()
	{
		if(callBack != null) {
			callBack(BUTTON_NO);
		}
		CloseDialog();
	}
	
	public void OnClickButtonLink()
	{
		// The link button reports BUTTON_LINK but leaves the dialog open.
		if(callBack != null) {
			callBack(BUTTON_LINK);
		}
	}
}
