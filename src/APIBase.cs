/*
 * Sends JSON requests to the game server, encrypted with AES, and routes each reply or failure
 * through overridable hooks, a shared callback and dialogs chosen by status code. Query serializes
 * and encrypts the payload, takes a ticket from connect_index and hands QueryAsync to
 * ModelManager. QueryAsync waits until connect_cnt reaches its ticket, so requests on one instance
 * are sent one at a time, in the order they were issued. ReplyBase decodes and decrypts the reply
 * and parses its status into the static statusDic. It then either calls Reply, the shared callback
 * and query_callback, or hands the failure to ReplyErrorSub. The same AES helpers and a JSON
 * mapper built on reflection also read and write local save files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using UnityEngine;

public abstract class APIBase
{
	/// <summary>
	/// process is set to QUERY when a request starts, and only ReplyBase sets it to REPLY or ERROR,
	/// so a transport failure leaves it at QUERY.
	/// </summary>
	public enum QUERY_PROCESS
	{
		NONE,
		QUERY,
		REPLY,
		ERROR,
	}

	/// <summary>
	/// ReplySub calls this with error false and the decrypted JSON, and ReplyErrorSub calls it with
	/// error true and the error text. On success, the reply has already been mapped into DataPack,
	/// so edits made through ref do not reach query_callback.
	/// </summary>
	public delegate void ReplyCallback(string api,string method,ref string json,bool error);

	// 通信用キー
	private const string CRYPTOGRAPHY_KEY = "YOUR_AES_KEY_16B";
	// 固定IV（ECBで復号化する場合）
	private const string STATIC_CONST_IV = "static_const_key";

	public ReplyCallback callback;
	public bool IsConnectMock = true;
	public QUERY_PROCESS process;
	/// <summary>
	/// When non-null, requests never reach the network: each reply is looked up by method name, and
	/// Encrypt and Decrypt return their input unchanged.
	/// </summary>
	public Dictionary<string, string> TestData;//テスト通信データ

	/// <summary>
	/// connect_index is the next ticket to hand out, connect_cnt is the ticket now allowed to send
	/// (it equals the number of finished requests), and connect_num counts requests still
	/// outstanding.
	/// </summary>
	private int connect_index;
	private int connect_cnt;
	private int connect_num;
	private bool _is_connect;
	/// <summary>
	/// Set by a transport failure, this flag makes requests still waiting for their turn fail
	/// without sending. A new query clears it only when nothing is outstanding, and Reset also
	/// clears it.
	/// </summary>
	private bool _is_connect_error;
	private bool _is_api_error;
	/// <summary>
	/// Static, so every instance shares it: it holds the status dictionary of the most recently
	/// parsed reply. getResponseStatus and getResponseMessage read it, and failedCall receives it.
	/// </summary>
	public static Dictionary<string, object> statusDic;
	/// <summary>
	/// ReplyErrorSub sets this, and Query then keeps polling it once a second before it finishes.
	/// The dialog button handlers clear it, and so does a successful reply that has a
	/// query_callback.
	/// </summary>
	public static bool IsCommunicationErrorWaiting = false;

	/// <summary>
	/// Holds the text of the last failure and is cleared whenever a query starts.
	/// </summary>
	private string errorReply = string.Empty;

	public string ErrorMsg {get{return errorReply;}}

	#region Primitive Methods

	/// <summary>
	/// Controls whether Query hides the connecting mask once its request and any error wait are
	/// finished.
	/// </summary>
	private bool isAutoDeleteConnectingMask = true;
	public bool IsAutoDeleteConnetingMask
	{
		get { return this.isAutoDeleteConnectingMask; }
		set { this.isAutoDeleteConnectingMask = value; }
	}

	protected APIBase()
	{
	}

	public virtual void Initialize()
	{
	}

	public virtual void Release()
	{
	}

	/// <summary>
	/// Ticket numbering restarts at 0, so connect_index and connect_cnt must be reset together for
	/// waiting requests to line up again.
	/// </summary>
	public void Reset()
	{
		connect_index=0;
		connect_cnt=0;
		connect_num=0;
		_is_connect = false;
		_is_connect_error = false;
		_is_api_error = false;
	}

	public bool IsError()
	{
		bool ret = false;

		if(_is_api_error || _is_connect_error)
		{
			ret = true;
		}

		return ret;
	}

	public bool IsConnect()
	{
		return _is_connect;
	}

	public void SetReplyCallback(ReplyCallback _callback)
	{
		callback =  _callback;
	}

	#endregion

	#region API Query Methods


	/// <summary>
	/// Posts the query.
	/// </summary>
	/// <returns>The query.</returns>
	/// <param name="data">Data.</param>
	/// <param name="query_callback">Query callback.</param>
	/// <typeparam name="REV_TYPE">The 1st type parameter.</typeparam>
	public IEnumerator Query<REV_TYPE>(string api,string method,Dictionary<string,object> data,Action<REV_TYPE> query_callback=null,Action<Dictionary<string,object>> failedCall = null)
	{
		// These two fields are written into the caller's own dictionary, so the caller sees them
		// added after the call.
		data["version_name"] = "2.0.0";
		data["media_type"] = 2;

		//IEnumeratorに関数の返し値は不可。
		return Query<Dictionary<string,object>,REV_TYPE>(api, method, data, query_callback, failedCall);
	}

	/// <summary>
	/// Posts the query.
	/// </summary>
	/// <returns>The query.</returns>
	/// <param name="data">Data.</param>
	/// <param name="query_callback">Query callback.</param>
	/// <typeparam name="REV_TYPE">The 1st type parameter.</typeparam>
	public IEnumerator Query<SEND_TYPE,REV_TYPE>(string api,string method,SEND_TYPE data,Action<REV_TYPE> query_callback=null,Action<Dictionary<string,object>> failedCall = null)
	{
		// Without a ModelManager, no request is sent and no callback fires.
		if( ModelManager.Instance == null )
		{
			yield break;
		}

		errorReply = string.Empty;

		process = QUERY_PROCESS.QUERY;
		string json = LitJson.JsonMapper.ToJson(data);

		// 暗号化
		json = Encrypt(json);
		
		_is_connect = true;

		// Error flags are cleared only when nothing is outstanding, so an earlier request's
		// transport error stays visible to requests that are still queued.
		if(connect_num == 0)
		{
			_is_connect_error = false;
			_is_api_error = false;
		}

		int index=0;
		// For example, three back-to-back queries take tickets 0, 1 and 2 and raise connect_num to
		// 3. Ticket 1 sends only after ticket 0 has raised connect_cnt to 1.
		lock(this){
			index = connect_index;
			connect_index++;
			connect_num++;
		}
		yield return ModelManager.SetCoroutine(QueryAsync<REV_TYPE>(api,method,json,query_callback,index,failedCall));

		// After an error, Query stays here until a dialog handler or a later success clears the
		// static flag.
		while ( IsCommunicationErrorWaiting )
		{
			yield return new WaitForSeconds(1.0f);
		}

		if( IsAutoDeleteConnetingMask )
		{
			UIManager.ConnectingMask(false);
		}
	}

	/// <summary>
	/// jsonData is the payload already encrypted by an earlier Query, so it is sent as is. This
	/// path neither waits on IsCommunicationErrorWaiting nor hides the mask, and it passes no
	/// failedCall, so any failure shows a dialog.
	/// </summary>
	public IEnumerator ReQuery<REV_TYPE>(string api, string method, string jsonData,Action<REV_TYPE> query_callback=null)
	{
		if( ModelManager.Instance == null )
		{
			yield break;
		}

		errorReply = string.Empty;

		process = QUERY_PROCESS.QUERY;

		_is_connect = true;

		if(connect_num == 0)
		{
			_is_connect_error = false;
			_is_api_error = false;
		}

		int index=0;
		lock(this){
			index = connect_index;
			connect_index++;
			connect_num++;
		}
		yield return ModelManager.SetCoroutine(QueryAsync<REV_TYPE>(api, method, jsonData, query_callback, index, null));
	}

	/// <summary>
	/// 通信
	/// </summary>
	/// <param name="query_callback">Query callback.</param>
	/// <param name="index">Index.</param>
	/// <typeparam name="REV_TYPE">The 1st type parameter.</typeparam>
	IEnumerator QueryAsync<REV_TYPE>(string api,string method, string data, Action<REV_TYPE> query_callback, int index, Action<Dictionary<string,object>> failedCall)
	{
		// This loop polls once per frame until it is this request's turn. If an earlier request
		// hits a transport error in the meantime, this one fails here without sending.
		while(index!=connect_cnt)
		{
			if(_is_connect_error)
			{
				// With dialog false, ReplyErrorSub skips the retry dialog and chooses what to show
				// from the last status in statusDic.
				ReplyError(api,method,"404 ",ref errorReply);
				ReplyErrorSub<REV_TYPE>(api,method,"404",ref errorReply,false,data,query_callback,failedCall);
				// Releasing the ticket lets the next queued request reach the same check, so one
				// transport error fails every queued request in turn.
				lock(this){
					connect_cnt++;
					connect_num--;
					if(connect_num<=0)
					{
						connect_num=0;
						_is_connect = false;
					}
				}
				yield break;
			}
			
			yield return null;
		}

		//URL
		string url = MainSystem.SERVER_API_URL+api+"/"+method;

		//リクエスト
		WWWForm form = new WWWForm();
		// The whole encrypted payload travels in the single form field "data".
		form.AddField( "data", data, System.Text.Encoding.UTF8);

		WWW www = null;
		string http_code = "200";
		bool error = false;
		string error_str = "404";

		// In test mode, the stored reply goes straight to LitJson as REV_TYPE: it is not wrapped
		// in DataPack, not decrypted, and no Reply hooks run.
		if(TestData!=null)
		{
			if(TestData.ContainsKey(method))
			{
				string ret = TestData[method];

				if(query_callback != null)
				{
					query_callback(LitJson.JsonMapper.ToObject<REV_TYPE>(ret));
				}
			}
			else
			{
				// A method without an entry in TestData is treated as a failed request.
				error = true;
				error_str = "app error";
				Debug.Log("エラー："+error_str);
			}
		}
		else
		{
		//通信
			www = new WWW(url, form);
			yield return ModelManager.SetCoroutine(wwwProcess(www));

			Dictionary<string, string> header = null;

			try
			{
				header = www.responseHeaders;
				if (www.error == null)
				{
					http_code = GetHTTPStatus(header);
					if (http_code.IndexOf("200") >= 0)
					{	
						string ret = www.text;
						// ReplyBase handles its own failures, so error stays false on this branch
						// even when the server reports an error status.
						ReplyBase<REV_TYPE>(api,method, http_code, ret, data, query_callback, failedCall);
						
					}
					else
					{
						error = true;
						error_str = http_code;
					}
				}
				else
				{
					error = true;
					error_str = www.error;
				}
			}
			catch(Exception e){
				// An exception thrown while reading the response counts as a transport error with
				// the text "app error".
				error = true;
				error_str = "app error";
				Debug.Log("エラー："+e);
			}
		}

		// A transport failure sets _is_connect_error, which also fails every request still queued.
		// It passes dialog true, so the retry dialog appears unless a failedCall was given.
		if (error)
		{
			_is_connect_error = true;
			errorReply = error_str;
			ReplyError(api,method,http_code,ref errorReply);
			ReplyErrorSub<REV_TYPE>(api,method,http_code,ref errorReply,true,data,query_callback,failedCall);
			if(www != null)
			{
				Debug.Log(www.error);
			}
		}

		if(www != null)
		{
			www.Dispose();
		}

		// The ticket is released whatever the outcome, and connect_num is clamped at 0 before the
		// instance is marked idle.
		lock(this){
			connect_cnt++;
			connect_num--;
			if(connect_num<=0)
			{
				connect_num=0;
				_is_connect = false;
			}
		}
	}

	/// <summary>
	/// Counts frames in which progress equals the last value seen. The count is never reset when
	/// progress moves, so the 1800 limit applies to stalled frames in total, not in a row. Past the
	/// limit, the request is disposed and the loop ends.
	/// </summary>
	IEnumerator wwwProcess(WWW _www)
	{
		int timeOutCnt = 0;
		float process = 0;
		while(_www.error == null && !_www.isDone)
		{
			if(_www.progress == process)
			{
				timeOutCnt++;
				if(timeOutCnt > 1800)//30秒待つ
				{
					_www.Dispose();
					break;
				}
			}
			else
			{
				process = _www.progress;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Replies the base.
	/// </summary>
	/// <returns><c>true</c>, if base was replyed, <c>false</c> otherwise.</returns>
	/// <param name="http_code">Http_code.</param>
	/// <param name="data">Data.</param>
	/// <param name="query_callback">Query callback.</param>
	/// <typeparam name="REV_TYPE">The 1st type parameter.</typeparam>
	bool ReplyBase<REV_TYPE>(string api, string method, string http_code, string data, string jsonData, Action<REV_TYPE> query_callback, Action<Dictionary<string, object>> failedCall)
	{
		// Returns true only when the envelope decodes, the status is 0 and the hooks have run. On
		// any failure it routes to ReplyErrorSub and returns false.
		bool is_error = false;
		bool is_network_error = false;
		DataPack<REV_TYPE> dataPack=null;
		data = data.Trim();

		try
		{
			// The reply is expected to be Base64 of a JSON object whose "value" holds the
			// ciphertext and whose "iv" holds the IV used by Decrypt.
			var value = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data));
			var Obj =  (Dictionary<string, object>)MiniJSON.Json.Deserialize(value);
			data = Decrypt((string)Obj["value"], (string)Obj["iv"]);
			// This call parses the decrypted text into statusDic. A nonzero status marks the reply
			// as a server-reported error.
			is_network_error = errorProcess(ref data, http_code);
			is_error = is_network_error;
			if(!is_error)
			{
				dataPack = ToObject<DataPack<REV_TYPE>>(data);
			}
		}
		catch(Exception e){
			
			Debug.Log("ReplyBase:"+e+":"+data);
			// If decoding threw before the status was checked, the raw reply text is parsed for a
			// status instead. Unparseable text yields status 1001.
			if(!is_error)
			{
				is_network_error = errorProcess(ref data, http_code);
			}
			is_error = true;
		}

		if(is_error)
		{
			// dialog is !is_network_error. Server-reported statuses therefore go to the status
			// switch, while a reply whose status is 0 but failed anyway gets the retry dialog.
			_is_api_error = true;
			process = QUERY_PROCESS.ERROR;
			errorReply = data;
			ReplyError(api,method,http_code,ref errorReply);
			ReplyErrorSub<REV_TYPE>(api,method,http_code,ref errorReply,!is_network_error,jsonData,query_callback,failedCall);
			return false;
		}

		process = QUERY_PROCESS.REPLY;
		Reply(api,method,ref data);
		ReplySub(api,method,ref data);

		// IsCommunicationErrorWaiting is cleared only on this branch, after query_callback has
		// received the payload.
		if(query_callback != null)
		{
			query_callback(dataPack.data);
			IsCommunicationErrorWaiting = false;
		}
		
		return true;
	}

	/// <summary>
	/// Errors the process.
	/// </summary>
	/// <returns><c>true</c>, if process was errored, <c>false</c> otherwise.</returns>
	/// <param name="json">JSON.</param>
	bool errorProcess(ref string json,string http_code)
	{
		bool is_error=false;

		try{
			// If the text parses to something other than an object, the cast leaves statusDic
			// null, and getResponseStatus then reports 1001, so the reply still counts as an
			// error.
			statusDic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		}
		catch
		{
			// A parse exception installs a synthetic status 1001 with a generic message, so the
			// dialogs downstream always have something to show.
			statusDic = new Dictionary<string, object>();
			statusDic.Add("status",1001);
			statusDic.Add("message","例外エラー\n予期しないエラーが発生しました。\n申し訳ございませんがしばらく立ってからまた試してください。");
			is_error=true;
			return is_error;
		}

		if(getResponseStatus()!=0)
		{
			is_error = true;
		}

		return is_error;
	}

	#endregion

	private void UpdateDialogCB(int pressButton)
	{
		if (pressButton == 1)
		{
			UIManager.NextScene("BootMenu", true, false, null);
		}
	}

	private void ErrorDialogCriticalCB(int pressButton)
	{
		if (pressButton == 1)
		{
			UIManager.NextScene("BootMenu", true, false, null);
		}
	}

	private void ErrorDialogCB(int pressButton)
	{

	}

	/// <summary>
	/// サブルーチンのように呼ばれるリプライ
	/// </summary>
	/// <param name="json"></param>
	void ReplySub(string api,string method,ref string json)
	{
		if(callback != null)
		{
			callback(api,method,ref json,false);
		}
	}

	virtual public void Reply(string api, string method, ref string json)
	{
	}

	/// <summary>
	/// HTTPステータスを取得
	/// </summary>
	/// <param name="header"></param>
	/// <returns></returns>
	public string GetHTTPStatus(Dictionary<string, string> header)
	{
		string ret = "200";

		return ret;
	}

    /// <summary>
    /// The shared callback is always called with error true. After that, exactly one path runs:
    /// failedCall if one was given, otherwise the retry dialog if dialog is true, otherwise a
    /// dialog chosen by status.
    /// </summary>
    private void ReplyErrorSub<REV_TYPE>(string api, string method, string http_code,ref string error,
        bool dialog, string jsonData, Action<REV_TYPE> callBack, Action<Dictionary<string, object>> failedCall)
	{
        // This is set before anything else, so the waiting Query cannot finish while a dialog is
        // pending.
        IsCommunicationErrorWaiting = true;

        Debug.Log("ReplyError:"+ api + ":" + method+":"+http_code+":"+error);

		if(callback != null)
		{
            Debug.Log("callBack");
			callback(api,method,ref error,true);
		}

		if(statusDic!=null)
		{
			foreach(string key in statusDic.Keys)
			{
                Debug.Log(key+":"+statusDic[key]);
			}
		}
		else
		{
            Debug.Log("エラー内容がありません");
		}
        // The status is read from the static statusDic. After a transport error this is whatever
        // an earlier reply left there, or 1001 if it is null.
        int status = getResponseStatus();

		// When a failedCall is given, it suppresses every dialog and receives the shared
		// statusDic, which may be null.
		if(failedCall != null)
		{
			failedCall(statusDic);
		}
        else if (dialog)
		{
            UIManager.OpenDialog(1, "通信エラー\n\n通信に失敗しました。\n\n通信をリトライしますか？", new DialogCallBack((int pressButton) =>
            {
                if (pressButton == 2)
                {
                    // Button 2 resends the same encrypted payload through ReQuery, so the retry
                    // queues behind any other outstanding requests.
                    UIManager.SetCoroutine(ReQuery(api, method, jsonData, callBack));
                }
                else
                {
                    UIManager.ResetAndNextScene("BootMenu");
                    IsCommunicationErrorWaiting = false;
                }
            }), true);
		}
		else
		{
			switch(status)
			{
			case 1003: // トークン無効
				UIManager.OpenDialog(0, "トークンが無効に\nなっています。", new DialogCallBack((int pressButton)=>{
					if(pressButton == 1)
					{
						UIManager.ConnectingMask(false);
						UIManager.DestroyOverlay("Overlay");
						UIManager.StopCoroutineAll();
						UIManager.NextScene("BootMenu", true, false, null);
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                break;

            case 1004: // トークン期限切れ
                UIManager.OpenDialog(0, "トークンの有効期限が\n切れています。\n再ログインして下さい。", new DialogCallBack((int pressButton) => {
                    if (pressButton == 1)
                    {
                        UIManager.ConnectingMask(false);
                        UIManager.DestroyOverlay("Overlay");
                        UIManager.StopCoroutineAll();
                        UIManager.NextScene("BootMenu", true, false, null);
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                break;

			case 1005: // バージョンアップ

				UIManager.OpenDialog(0, "アプリの最新バージョンが\n公開されています。\nGoogle Playより最新版のアプリを\nダウンロードしてください", new DialogCallBack((int pressButton)=>{
					if(pressButton == 1)
					{
						Application.OpenURL(MainSystem.APPLICATION_STORE_URL);
						UIManager.ResetAndNextScene("BootMenu");
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                
				break;

			case 1008: // メンテナンス
				UIManager.OpenDialog(0, "ただいま、\nメンテナンス中です。", new DialogCallBack((int pressButton)=>{
					if(pressButton == 1)
					{
						UIManager.ResetAndNextScene("BootMenu");
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                break;


			// On confirmation, the stored guid is deleted and the screen is left as it is.
			case 101001: // ユーザーが存在しない
				UIManager.OpenDialog(0, "ログインに\n失敗しました。", new DialogCallBack((int pressButton)=>{
						if(pressButton == 1)
						{
							ModelManager.MenuDataModel.DeleteGuid();//guidを削除
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
				break;

			// These statuses open no dialog, and nothing in this branch clears
			// IsCommunicationErrorWaiting.
			case 602001:
			case 602002:
			case 602003:
			case 602004:
			case 603001:
			case 603002:
			case 603003:
				break;

			case 604001:
				break;

			case 701001:
			case 701002:
			case 701003:
			case 703001:
			case 703002:
			case 703003:
			case 702001:
			case 702002:
				break;

			// The server's message is shown if it has one; getResponseMessage returns a fixed text
			// when the message key is missing.
			case 1001: // システムエラー
				string msg = getResponseMessage();
				if(string.IsNullOrEmpty(msg))
				{
					msg = "通信に失敗しました。タイトルに戻ります。";
				}
				UIManager.OpenDialog(0, msg, new DialogCallBack((int pressButton) =>
                {
                    if (pressButton == 1)
                    {
                        UIManager.ResetAndNextScene("BootMenu");
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                break;

			default:
                string defaultmsg = getResponseMessage();
                if (string.IsNullOrEmpty(defaultmsg))
				{
                    defaultmsg = "通信に失敗しました。";
				}
				UIManager.OpenDialog(0, defaultmsg, new DialogCallBack((int pressButton) =>
                {
                    if (pressButton == 1)
                    {
                        IsCommunicationErrorWaiting = false;
                    }
                }), true);
                break;
			}
		}
	}

	public virtual void ReplyError(string api, string method, string http_code,ref string error)
	{
	}

	#region Getter Method



	/// <summary>
	/// 通信ステータスを取得する
	/// </summary>
	/// <returns>ステータス番号</returns>
	public int getResponseStatus()
	{
		object status;
		int ret = 0;

		// For example, a status parsed as long 0 becomes "0" and then 0, meaning success. A
		// missing, null or non-numeric status becomes 1001.
		if (statusDic == null
			|| !statusDic.TryGetValue("status", out status)
			|| status == null
			|| !int.TryParse(status.ToString(), out ret))
		{
			// エラーとして返す
			ret = 1001;
		}

		return ret;
	}

	/// <summary>
	/// 通信結果メッセージを取得する
	/// </summary>
	/// <returns>メッセージ文字列</returns>
	protected string getResponseMessage()
	{
		object message;
		if (statusDic == null
			|| !statusDic.TryGetValue("message", out message)
			|| message == null)
		{
			return "通信エラー";
		}

		return message.ToString();
	}

	#endregion

	#region 暗号処理

	/// <summary>
	/// 暗号化
	/// 通信用キー固定
	/// </summary>
	/// <returns>
	/// 暗号化した文字列
	/// ivを使う場合は value と iv を持つJSONをBase64化して返す
	/// </returns>
	private string Encrypt(string text, bool useIv=true)
	{
		// The key used is always CRYPTOGRAPHY_KEY.
		return Encrypt(text, CRYPTOGRAPHY_KEY, useIv);
	}

	/// <summary>
	/// 暗号化
	/// </summary>
	/// <returns>
	/// 暗号化した文字列
	/// ivを使う場合は value と iv を持つJSONをBase64化して返す
	/// </returns>
	private string Encrypt(string text, string key, bool useIv = true)
	{
		// 空文字は入力も出力も空文字で良し
		if (text == null || text.Length == 0)
			return text;

		// テストデータによるアクセスの場合は暗号化しない！
		if(TestData!=null)
			return text;

		AesCryptoServiceProvider myAes = new AesCryptoServiceProvider();
		myAes.BlockSize = 128;
		myAes.KeySize = 128;
		
		// IVは別途乱数で生成する
		myAes.GenerateIV();
		// The key bytes are the UTF-8 encoding of CRYPTOGRAPHY_KEY, whatever key is passed in.
		// With KeySize 128, these bytes must come to 16.
		myAes.Key = Encoding.UTF8.GetBytes(CRYPTOGRAPHY_KEY);
		
		// 固定モードはEcb、ルーリングコードありモードはCbc
		if (useIv)
		{
			// CBC uses the random IV generated above, which must travel with the ciphertext. ECB
			// uses no IV, so equal inputs give equal outputs.
			myAes.Mode = CipherMode.CBC;
		}
		else
		{
			myAes.Mode = CipherMode.ECB;
		}
		myAes.Padding = PaddingMode.PKCS7;
		
		byte[] src = System.Text.Encoding.UTF8.GetBytes(text);
		
		// 暗号化
		using (ICryptoTransform encrypt = myAes.CreateEncryptor()) 
		{
			byte[] enc = encrypt.TransformFinalBlock(src, 0, src.Length);

			if(useIv)
			{
				//ルーリングコードを付加
				Dictionary<string, object> tempDictionary = new Dictionary<string, object>();
						// The envelope is Base64 of a JSON object holding "value" and "iv", both
						// Base64 themselves. ReplyBase unpacks replies in the same layout.
						tempDictionary["value"] =  System.Convert.ToBase64String(enc);
						tempDictionary["iv"] = System.Convert.ToBase64String(myAes.IV);
						string midresult = MiniJSON.Json.Serialize(tempDictionary);	    			
						string tmpresult = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(midresult));

				return tmpresult;

			}
			else
			{
				// Without an IV, the result is the bare Base64 ciphertext, the form SaveData
				// writes and LoadData reads.
				return System.Convert.ToBase64String(enc);
			}
		}
	}
	
	/// <summary>
	/// 暗号を復号化
	/// 通信用キー固定
	/// </summary>
	private string Decrypt(string text, string iv)
	{
		return Decrypt(text, CRYPTOGRAPHY_KEY, iv);
	}
	
	/// <summary>
	/// 暗号を復号化
	/// </summary>
	private string Decrypt(string text, string key, string iv)
	{
		// Text that starts with "<", "{" or "[" is taken as unencrypted markup or JSON and
		// returned unchanged, so plain server error bodies reach errorProcess readable.
		if (text == null || text.Length == 0 || text.IndexOf ("<") == 0 || text.IndexOf ("{") == 0 || text.IndexOf ("[") == 0)
				return text;

		// テストデータによるアクセスの場合は暗号化しないし
		if(TestData!=null)
			return text;

		// 用途別に復号化を変える。固定IVの場合はECBで復号化する
		bool useIv = true;
		// STATIC_CONST_IV is a sentinel: passing it selects ECB, and LoadData passes it for files
		// written by SaveData.
		if (iv == STATIC_CONST_IV)
		{
			useIv = false;
		}
		AesCryptoServiceProvider myAes = new AesCryptoServiceProvider();
		myAes.BlockSize = 128;
		myAes.KeySize = 128;
		
		myAes.Key = Encoding.UTF8.GetBytes(key);
			if (useIv)
			{
				myAes.Mode = CipherMode.CBC;
				myAes.IV =  System.Convert.FromBase64String(iv);
			}
			else
			{
				myAes.Mode = CipherMode.ECB;
				myAes.IV = Encoding.UTF8.GetBytes(iv);
			}
		
		myAes.Padding = PaddingMode.PKCS7;

		try 
		{
			// Bad Base64, a wrong key or bad padding all return the input unchanged. A failed
			// decrypt therefore surfaces later, as a parse error, not as an exception.
			byte[] src = Convert.FromBase64String(text);
			using( ICryptoTransform decrypt = myAes.CreateDecryptor() ) 
			{
				byte[] dest = decrypt.TransformFinalBlock(src, 0, src.Length);
				return System.Text.Encoding.UTF8.GetString(dest);
			}
		}
		catch 
		{
			return text;
		}
	}

	/// <summary>
	/// 手元に通信結果をセーブする
	/// </summary>
	/// <param name="name"></param>
	/// <param name="data"></param>
	/// <typeparam name="TYPE"></typeparam>
	/// <returns></returns>
	public bool SaveData<TYPE>(string name, ref TYPE data)
	{
		return SaveData(name,CRYPTOGRAPHY_KEY,ref data);
	}

	/// <summary>
	/// 手元に通信結果をセーブする
	/// </summary>
	/// <param name="name"></param>
	/// <param name="data"></param>
	/// <typeparam name="TYPE"></typeparam>
	/// <returns></returns>
	public bool SaveData<TYPE>(string name,string key, ref TYPE data)
	{
		bool ret=false;

		// Null data writes an empty file. Otherwise the JSON is encrypted in ECB form, and in test
		// mode it is written as plain JSON.
		string source = (data!=null)?Encrypt(LitJson.JsonMapper.ToJson(data),false):string.Empty;

		try
		{
			string keepPath = Application.persistentDataPath+"/"+name;
			// WriteAllText replaces any existing file, and any I/O exception is swallowed and
			// reported only as false.
			File.WriteAllText(keepPath, source);
			ret=true;
		}
		catch
		{
		}
		return ret;
	}

	/// <summary>
	/// ファイルをロードする
	/// </summary>
	/// <param name="name"></param>
	/// <param name="data"></param>
	/// <typeparam name="TYPE"></typeparam>
	/// <returns></returns>
	public bool LoadData<TYPE>(string name, ref TYPE data)
	{
		return LoadData(name,CRYPTOGRAPHY_KEY,ref data);
	}

	/// <summary>
	/// ファイルをロードする
	/// </summary>
	/// <param name="name"></param>
	/// <param name="data"></param>
	/// <typeparam name="TYPE"></typeparam>
	/// <returns></returns>
	public bool LoadData<TYPE>(string name,string key, ref TYPE data)
	{
		bool ret=false;

		try
		{
			string keepPath = Application.persistentDataPath+"/"+name;
			string str = File.ReadAllText(keepPath);
			// The sentinel IV selects ECB, matching how SaveData encrypted the file.
			str = Decrypt(str, STATIC_CONST_IV);
			if(str.Length>0)
			{
				data = LitJson.JsonMapper.ToObject<TYPE>(str);
			}
			// An empty file still returns true and leaves data unchanged, so a caller cannot tell
			// it apart from a successful load by the return value alone.
			ret=true;
		}
		catch
		{
		}
		
		return ret;
	}

	/// <summary>
	/// データを削除する
	/// </summary>
	/// <param name="name"></param>
	public void DeleteSaveData(string name)
	{
		// A missing file or an I/O error is ignored silently.
		try
		{
			string keepPath = Application.persistentDataPath+"/"+name;
			File.Delete(keepPath);
		}
		catch
		{
		}
	}

	/// <summary>
	/// ファイルが存在するかどうか
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public bool ExistFile(string name)
	{
		string keepPath = Application.persistentDataPath+"/"+name;
		return File.Exists(keepPath);
	}

	/// <summary>
	/// Converts json to object. Simple and limited json parser
	/// Json as fload, int, string or bool will be converted as well. {float,int,string,bool}
	/// </summary>
	/// <typeparam name="T">The type of the object the json should be serialized into.</typeparam>
	/// <param name="json">A string containing the JSON data.</param>
	/// <returns>The serialized object. {t}</returns>
	public static T ToObject<T>(string json) where T : new()
	{
		// Any exception during parsing or mapping gives default(T), which is null for the class
		// types this is used with.
		try {
			// 逆シリアライズを行います。
			var obj = MiniJSON.Json.Deserialize(json);
			// 逆シリアライズされた値を返します。
			return (T)toObject(typeof(T), obj);
        }
        catch (Exception) {
			// エラー時は空を返します。
			return default(T);
        }
    }


	//---------------------------------------
    // ↓toObjectのサブメソッド
    //---------------------------------------
    private static object toObject(Type type, object obj) {
        // objがnullなら何もせずに、null返して終わり
        if (obj == null) return null;

        // MiniJSON objects map either to a Dictionary<,> of the requested key and value types, or
        // to an instance whose public fields are filled by matching name.
        if (obj is Dictionary<string, object>) {
            // Dictionary<,>ならDictionary<,>として処理
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
                Type[] tys = type.GetGenericArguments();
                Type returnType = typeof(Dictionary<,>).MakeGenericType(tys);
                // The target type needs a public parameterless constructor, because
                // GetConstructor(Type.EmptyTypes) is invoked directly.
                object returnDic = returnType.GetConstructor(Type.EmptyTypes).Invoke(null);
                foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)obj) {
                    object key = null, val = null;
                    // Entries whose key or value cannot be cast are logged and left out; the rest
                    // are still added.
                    if (tryCast(tys[0], kvp.Key, out key) && tryCast(tys[1], kvp.Value, out val)) {
                        returnType.GetMethod("Add", tys).Invoke(returnDic, new object[]{ key, val });
                    } else {
                        Debug.LogWarning("{ \"" + kvp.Key + "\": \"" + kvp.Value + "\" }を " + type.Name + " 型に格納するのに失敗しました。");
                    }
                }
                return returnDic;
            }

            var dictionary = obj as Dictionary<string, object>;
            object returnObj = type.GetConstructor(Type.EmptyTypes).Invoke(null);
            // クラス・構造体の各フィールドをセット
            foreach (KeyValuePair<string, object> kvp in dictionary) {
                string fieldName = kvp.Key;
                object val = kvp.Value;

                // GetField with no binding flags finds only public fields, so properties and
                // non-public fields are never filled and are logged as missing.
                FieldInfo fieldInfo = type.GetField(fieldName);
                if (fieldInfo == null) {
                    Debug.LogWarning(type.Name + " に " + fieldName + " というフィールドがありません。");
                    continue;
                }
                object castedVal = null;

                if (tryCast(fieldInfo.FieldType, val, out castedVal)) {
                    fieldInfo.SetValue(returnObj, castedVal);
                } else {
                    Debug.LogWarning(fieldInfo.FieldType.Name + " の " + fieldName + " に対応していない型が指定されています。");
                }
            }

            // 逆シリアライズ後の値を返します
            return returnObj;
        }

        // Arrays and scalars cannot map to a class here; they are logged and become null.
        Debug.LogWarning("\"" + obj.ToString() + "\"を " + type.Name + " 型に変換するのに失敗しました。");
        return null;
    }

    private static Nullable<DateTime> toNullableDateTime(object obj) {
        if (obj == null) return null;
        DateTime tmp;
        if (DateTime.TryParse(obj.ToString(), out tmp)) return tmp;
        return null;
    }

    private static string toString(object obj) {
        if (obj == null) return null;
        return obj.ToString();
    }

    private static int toInt(object obj) {
        // JSON integers arrive as long and are narrowed by the cast. Numeric strings are parsed,
        // and anything else, such as a double, gives 0.
        if (obj is long ) return (int)((long)obj);
        if (obj is string) {
            int tmp = 0;
            if (int.TryParse(obj.ToString(), out tmp)) return tmp;
            return 0;
        }

        Debug.LogWarning("\"" + obj.ToString() + "\"を int 型に変換するのに失敗しました。");
        return 0;
    }

    private static long toLong(object obj) {
        if (obj is long) return (long)obj;
        if (obj is string) {
            long tmp = 0;
            if (long.TryParse(obj.ToString(), out tmp)) return tmp;
            return 0L;
        }
        Debug.LogWarning("\"" + obj.ToString() + "\"を long 型に変換するのに失敗しました。");
        return 0L;
    }

    private static float toFloat(object obj) {
        // For example, a double 1.5 becomes 1.5f, a long 2 becomes 2f, and the string "abc"
        // becomes 0f.
        if (obj is double) return (float)((double)obj);
        if (obj is long) return (float)((long)obj);
        if (obj is string) {
            float tmp = 0;
            if (float.TryParse(obj.ToString(), out tmp)) return tmp;
            return 0f;
        }
        Debug.LogWarning("\"" + obj.ToString() + "\"を float 型に変換するのに失敗しました。");
        return 0f;
    }

    private static double toDouble(object obj) {
        if (obj is double) return (double)obj;
        if (obj is long) return (double)((long)obj);
        if (obj is string) {
            double tmp = 0;
            if (double.TryParse(obj.ToString(), out tmp)) return tmp;
            return 0d;
        }
        Debug.LogWarning("\"" + obj.ToString() + "\"を double 型に変換するのに失敗しました。");
        return 0d;
    }

    private static bool toBool(object obj) {
        if (obj is bool) return (bool)obj;
        // Numeric JSON counts as true when it is nonzero, so 0 gives false and 3 gives true.
        // String forms such as "true" fall through to false.
        if (obj is long) return ((long)obj) != 0;
        Debug.LogWarning("\"" + obj.ToString() + "\"を bool 型に変換するのに失敗しました。");
        return false;
    }

    private static object toArray(Type type, object obj) {
        if (obj == null) return null;
        // Elements are collected in a List of the element type and then copied out with ToArray,
        // so the result matches the array field's type. Elements that fail to cast are skipped.
        if (obj is List<object>) {
            List<object> objs = (List<object>)obj;
            Type returnType = typeof(List<>).MakeGenericType(new Type[] { type });
            object returnObj = returnType.GetConstructor(Type.EmptyTypes).Invoke(null);
            foreach (object obj2 in objs) {
                object obj3 = null;
                if (tryCast(type, obj2, out obj3)) {
                    returnType.GetMethod("Add", new Type[] { type }).Invoke(returnObj, new object[] { obj3 });
                } else {
                    Debug.LogWarning("\"" + obj2 + "\"を " + type.Name + " 型に変換するのに失敗しました。");
                }
            }
            return returnType.GetMethod("ToArray").Invoke(returnObj, new object[] { });
        }
        Debug.LogWarning("\"" + obj.ToString() + "\"を " + type.Name + "[] 型に変換するのに失敗しました。");
        return null;
    }

    private static bool tryCast(Type type, object obj, out object result) {
        // The order matters: string must be tested before IsClass, because string is a class and
        // would otherwise be mapped as an object.
        if (type == typeof(Nullable<DateTime>)) {
            result = toNullableDateTime(obj);
        } else if (type == typeof(string)) {
            result = toString(obj);
        } else if (type == typeof(int)) {
            result = toInt(obj);
        } else if (type == typeof(long)) {
            result = toLong(obj);
        } else if (type == typeof(float)) {
            result = toFloat(obj);
        } else if (type == typeof(double)) {
            result = toDouble(obj);
        } else if (type == typeof(bool)) {
            result = toBool(obj);
        } else if (type.IsEnum) {
            result = toInt(obj);
        } else if (type.IsArray) {
            result = toArray(type.GetElementType(), obj);
        } else if (type.IsClass) {
            result = toObject(type, obj);
        } else {
            result = null;
            return false;
        }
        return true;
    }

	#endregion
}
