/*
 * Displays the user's refund amount and paid and free stone counts, and starts a refund request.
 * When the component awakes it fetches repayment data and fills the labels, hiding the request
 * button when the amount is zero. The request button builds a colon-separated plain text,
 * AES-encrypts it, then base64-encodes and URL-escapes it and posts it as field p. It parses the
 * key=value reply and either opens an external page with the returned parameter or shows a failure
 * dialog. Other buttons open a terms help page, a policy page, or a mail prompt through
 * PopUpSelectMenu.
 */
using MobileLoginSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class RePayment : MonoBehaviour
{
	/// <summary>
	/// Help master id of the page that OnClickKiyakuButton opens.
	/// </summary>
	private const int Agreement_Specific_Commercial = 201;

	private const string key = "REPLACE_WITH_KEY";

	private const string url = "https://repayment.example/repayment.do";

	private const string eurl = "https://campaign.example/PENQ/ENQU02/maiCmpApply/MailCampOuboInput.do";

	private const string policyURL = "https://privacy.example/smt/utility/privacy/index.html?from=pc_rd";

	[SerializeField]
	private UILabel repaymentLabel;

	[SerializeField]
	private UILabel yuryoLabel;

	[SerializeField]
	private UILabel muryoLabel;

	[SerializeField]
	private GameObject repaymentButton;

	public GetRepaymentResponseParam repaymentParam;

	private bool enableOutOfFrameTouch = true;

	/// <summary>
	/// Loads help master group 2, picks the entry whose id matches and opens it as a Rule page with
	/// its back button disabled.
	/// </summary>
	private IEnumerator connectServer(int id)
	{
		UIManager.ConnectingMask(true);
		MstHelp[] mstHelp = null;
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetHelpMaster(2, delegate(GetHelpMasterParam res)
		{
			mstHelp = res.help_data;
		}));
		HelpData hData = null;
		string title = string.Empty;
		MstHelp[] array = mstHelp;
		// If several entries match, the last one wins; with no match, the page receives a null
		// HelpData and an empty title.
		for (int i = 0; i < array.Length; i++)
		{
			MstHelp mstHelp2 = array[i];
			if (mstHelp2.id == id)
			{
				hData = APIBase.ToObject<HelpData>(mstHelp2.content);
				title = mstHelp2.title;
			}
		}
		UIManager.LoadOverlay("ResponseMenuContentBase", "Overlay", delegate(GameObject obj)
		{
			obj.GetComponent<ResponseMenuContentBase>().disiableBackButton();
			obj.GetComponent<ResponseMenuContentBase>().setPage(hData, ResponseMenuBase.ResponseUIType.Rule, title);
		}, false);
		UIManager.ConnectingMask(false);
		yield break;
	}

	/// <summary>
	/// Encrypts with AES in CBC mode, then base64-encodes the result and escapes it for use in a
	/// URL.
	/// </summary>
	private string Encrypt(string src)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(src);
		AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider();
		aesCryptoServiceProvider.BlockSize = 128;
		aesCryptoServiceProvider.KeySize = 128;
		// With a 128-bit key size, the UTF-8 key bytes must be exactly 16 long.
		aesCryptoServiceProvider.Key = Encoding.UTF8.GetBytes(key);
		aesCryptoServiceProvider.Mode = CipherMode.CBC;
		// Zero padding fills the text to a 16-byte multiple; for example, 40 bytes give 48 bytes
		// of ciphertext and 64 base64 characters.
		aesCryptoServiceProvider.Padding = PaddingMode.Zeros;
		string result;
		using (ICryptoTransform cryptoTransform = aesCryptoServiceProvider.CreateEncryptor())
		{
			byte[] inArray = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
			string s = Convert.ToBase64String(inArray);
			// Escaping turns the base64 characters +, / and = into percent codes.
			result = Uri.EscapeDataString(s);
		}
		return result;
	}

	/// <summary>
	/// Waits on the request frame by frame and gives up after more than 1800 consecutive frames
	/// without a progress change, disposing the request.
	/// </summary>
	private IEnumerator wwwProcess(WWW _www)
	{
		int timeOutCnt = 0;
		float process = 0f;
		while (_www.error == null && !_www.isDone)
		{
			// Any change in progress stores the new value, though the stall count is not reset.
			if (_www.progress == process)
			{
				timeOutCnt++;
				if (timeOutCnt > 1800)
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
		yield break;
	}

	private IEnumerator query(string param)
	{
		UIManager.ConnectingMask(true);
		bool failed = false;
		string failReason = "404";
		WWWForm form = new WWWForm();
		form.AddField("p", param);
		WWW www = new WWW(url, form);
		yield return ModelManager.SetCoroutine(this.wwwProcess(www));
		try
		{
			if (www.error != null)
			{
				failed = true;
				failReason = www.error;
			}
			else
			{
				string response = www.text;
				Debug.Log(response);
				Dictionary<string, string> values = new Dictionary<string, string>();
				// The reply is colon-separated key=value pairs; for example,
				// statuscode=0:response_param=x gives two entries.
				foreach (string pair in response.Split(new char[] { ':' }))
				{
					int separator = pair.IndexOf('=');
					// A pair without '=' makes IndexOf return -1, so Substring throws and the
					// catch reports an app error.
					values[pair.Substring(0, separator)] = pair.Substring(separator + 1);
				}
				// A missing or non-zero statuscode fails with the returncode value; if returncode
				// is absent, the lookup throws and the catch takes over.
				if (!values.ContainsKey("statuscode") || !values["statuscode"].Equals("0"))
				{
					failed = true;
					failReason = values["returncode"];
				}
				else if (!values.ContainsKey("response_param"))
				{
					failed = true;
					failReason = "response_param missing";
				}
				else
				{
					// On success, the external page opens with the returned parameter and the
					// coroutine ends without showing a dialog.
					Application.OpenURL(eurl + "?p=" + values["response_param"]);
					UIManager.ConnectingMask(false);
					yield break;
				}
			}
		}
		catch (Exception ex)
		{
			failed = true;
			failReason = "app error";
			Debug.Log("エラー：" + ex);
		}
		// Every failure path shows the same retry dialog and logs the reason.
		if (failed)
		{
			UIManager.OpenDialog(0, "通信に失敗しました。\n時間をおいてから再度お試しください。", null, true);
			Debug.Log(failReason);
		}
		UIManager.ConnectingMask(false);
	}

	public void OnClickKiyakuButton()
	{
		base.StartCoroutine(this.connectServer(201));
	}

	public void OnClickPolicyButton()
	{
		Application.OpenURL(policyURL);
	}

	public void OnClickRepaymentButton()
	{
		Debug.Log("払い戻しボタン押された");
		// Plain text uses the same colon-separated key=value layout as the reply, with a 14-digit
		// local timestamp.
		string text = "accessdt=" + DateTime.Now.ToString("yyyyMMddHHmmss") + ":user_id=" + ModelManager.UserDataModel.uParam.guid + ":game_id=YOUR_GAME_ID";
		string param = this.Encrypt(text);
		base.StartCoroutine(this.query(param));
	}

	public void OnClickMailaddressButton()
	{
		UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate(GameObject obj)
		{
			obj.GetComponent<PopUpSelectMenu>().setPopMenu_simple(delegate(PopUpSelectMenu.EPopUpEnum num)
			{
				if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
				{
					MySocialSystem.e_Mail("support@refund.example", "お問い合わせ", string.Empty);
				}
			}, "お問い合わせをする際、メーラーが起動します\nよろしいですか？", "はい", "いいえ");
		}, false);
	}

	private void Awake()
	{
		UIManager.ConnectingMask(true);
		base.StartCoroutine(this.setPayment());
		UIManager.ConnectingMask(false);
	}

	/// <summary>
	/// Fills the three labels only after the repayment request has returned and stored its result.
	/// </summary>
	private IEnumerator setPayment()
	{
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetRepayment(delegate(GetRepaymentResponseParam res)
		{
			this.repaymentParam = res;
		}));
		Debug.Log(this.repaymentParam);
		this.repaymentLabel.text = "返金予定金額：" + this.repaymentParam.repayment + "円";
		this.yuryoLabel.text = "有料魔光石：" + this.repaymentParam.charged_stone + "個";
		this.muryoLabel.text = "無料魔光石：" + this.repaymentParam.free_stone + "個";
		// A zero refund hides the button, so no refund request can be sent.
		if (this.repaymentParam.repayment == 0)
		{
			this.repaymentButton.SetActive(false);
		}
		yield break;
	}

	public void OnTapedOutOfFrame()
	{
		if (!this.enableOutOfFrameTouch)
		{
			return;
		}
		// Hides this object itself rather than closing an overlay.
		base.gameObject.SetActive(false);
	}
}
