/*
 * Shows one help or rule entry as a vertical stack of cloned widgets: headers, text labels,
 * separators, mail links and images. OnOpenUI loads the textures named in the static
 * loadTextureList into dicTex and fetches the user's stone balances. setPage reads both, so it
 * expects that loading to have finished. setPage clones a hidden template for each item into
 * objectList in display order, and set then stacks the clones top to bottom by their measured
 * heights. The back button reopens the matching list unless disiableBackButton was called, and the
 * mail link opens a prefilled support message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 0618
public class ResponseMenuContentBase : UIBase
{

	[SerializeField]
	private UILabel label;

	[SerializeField]
	private UISprite separator;

	[SerializeField]
	private UITexture image;

	[SerializeField]
	private GameObject header;

	[SerializeField]
	private GameObject link;

	[SerializeField]
	private UIPanel scroolView;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private GameObject target;

	[SerializeField]
	private UIPanel scroolViewPanel;

	/// <summary>
	/// Gap in pixels after each stacked item; textureMergin adds an extra gap after images only.
	/// Both are set in OnOpenUI.
	/// </summary>
	private int mergin;
	private int textureMergin;

	private ResponseMenuBase.ResponseUIType pageType;

	/// <summary>
	/// Cloned items in display order; set walks this order to compute positions.
	/// </summary>
	private ArrayList objectList = new ArrayList();

	private GetStoneHistoriesResponseParam stoneHistories;

	/// <summary>
	/// Filled by ResponseMenuBase.OnClickContent before this overlay loads, then used and cleared
	/// in OnOpenUI.
	/// </summary>
	public static List<string> loadTextureList;
	private Dictionary<string, Texture> dicTex;
	private bool isReturnMenu;

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		this.Initialized = true;
		this.GetComponent<UIPanel>().depth = 96;
		scroolViewPanel.depth = 97;

		// Hidden until setPage has built the content.
		target.SetActive(false);
		mergin = 5;
		textureMergin = 15;

		if (loadTextureList != null)
		{
			dicTex = new Dictionary<string, Texture>();
			for (int i = 0; i < loadTextureList.Count; i++)
			{
				//画像を保存
				string filename = System.IO.Path.GetFileNameWithoutExtension(loadTextureList[i]);
				// Each load is awaited before the next one starts, so i in the callback still
				// names the current file. The asset is looked up without its extension but stored
				// under the full name, so "help/page1.png" loads "page1" and is keyed as
				// "help/page1.png".
				yield return AssetBundleManager.LoadAssetStart(filename, (obj) =>
				{
					dicTex.Add(loadTextureList[i], obj as Texture);
				});
			}

			// Cleared so that a later opening without images does not reload these textures.
			loadTextureList = null;
		}

		// Without user data the balances are not fetched and stoneHistories stays null.
		if(ModelManager.UserDataModel.uParam != null) //ないとは思うけど
		{
			yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetStoneHistories((GetStoneHistoriesResponseParam res) =>
			{
				this.stoneHistories = res;
			}));
		}

		yield break;
	}

	[ContextMenu("Execute")]
	public void set(int h)
	{
		GameObject[] objArray = (GameObject[])objectList.ToArray(typeof(GameObject));
		for (int i = 0; i < objArray.Length; i++)
		{
			// A header is recognised by its headerLabel child and measured by its titleBG sprite;
			// this test runs before the plain-label test.
			if (objArray[i].transform.FindChild("headerLabel") != null)
			{
				UISprite sprite = objArray[i].transform.FindChild("titleBG").GetComponent<UISprite>();
				int spriteHeight = sprite.height;
				objArray[i].transform.localPosition = new Vector3(objArray[i].transform.localPosition.x, objArray[i].transform.localPosition.y - h, 0);
				h += spriteHeight + mergin;
			}
			else if (objArray[i].GetComponent<UILabel>() != null)
			{
				UILabel label = objArray[i].GetComponent<UILabel>();
				// With ResizeHeight the label grows to fit its wrapped text, so printedSize.y
				// gives the height used for spacing.
				label.overflowMethod = UILabel.Overflow.ResizeHeight;
				objArray[i].GetComponent<UIWidget>().ResizeCollider();
				int labelHeight = (int)label.printedSize.y;
				label.transform.localPosition = new Vector3(label.transform.localPosition.x, label.transform.localPosition.y - h, 0);
				h += labelHeight + mergin;
			}
			else if (objArray[i].GetComponent<UISprite>() != null)
			{
				UISprite icron = objArray[i].GetComponent<UISprite>();
				int iconHeight = icron.height;
				icron.transform.localPosition = new Vector3(icron.transform.localPosition.x, icron.transform.localPosition.y - h, 0);
				h += iconHeight + mergin;
			}
			else if (objArray[i].GetComponent<UITexture>() != null)
			{
				UITexture texture = objArray[i].GetComponent<UITexture>();
				int textureHeight = texture.height;
				texture.transform.localPosition = new Vector3(texture.transform.localPosition.x, texture.transform.localPosition.y - h, 0);
				// Images get mergin plus textureMergin below them, 5 + 15 = 20 pixels.
				h += textureHeight + mergin + textureMergin;
			}
		}
	}


	protected override void Awake() { }

	protected override void Update() { }

	public void setPage(HelpData helpData, ResponseMenuBase.ResponseUIType uiType, string strTitle)
	{
		this.pageType = uiType;

		// Templates are hidden so that only the clones show; they are destroyed after layout.
		this.label.gameObject.SetActive(false);
		this.separator.gameObject.SetActive(false);
		this.image.gameObject.SetActive(false);
		this.header.SetActive(false);
		target.SetActive(true);

		foreach (var page in helpData.help)
		{
			titleLabel.text = strTitle;

			//ヘルプの場合のみ「ヘッダー」を呼び出す
			if (uiType == ResponseMenuBase.ResponseUIType.Help && !string.IsNullOrEmpty(page.header))
			{
				GameObject headerObj = Instantiate(header) as GameObject;
				headerObj.SetActive(true);
				headerObj.transform.FindChild("headerLabel").GetComponent<UILabel>().text = page.header;
				// Each clone takes its template's parent, scale and position, so set offsets every
				// item from the same origin.
				headerObj.transform.parent = header.transform.parent;
				headerObj.transform.localScale = header.transform.localScale;
				headerObj.transform.localPosition = header.transform.localPosition;
				objectList.Add(headerObj);
			}

			foreach (var label in page.label)
			{
				// Each label entry yields at most one item, tested in this order: text, separator,
				// mail, image, arg.
				if (!string.IsNullOrEmpty(label.text))
				{
					GameObject labelObj = Instantiate(this.label.gameObject) as GameObject;
					labelObj.SetActive(true);
					Vector3 localScale = this.label.transform.localScale;
					labelObj.transform.parent = this.label.transform.parent;
					labelObj.transform.localScale = localScale;
					labelObj.transform.localPosition = this.label.transform.localPosition;
					labelObj.GetComponent<UILabel>().text = label.text;
					objectList.Add(labelObj);
				}
				else if (label.separator)
				{
					GameObject _separator = Instantiate(this.separator.gameObject) as GameObject;
					_separator.SetActive(true);
					Vector3 localScale = this.separator.transform.localScale;
					_separator.transform.parent = this.separator.transform.parent;
					_separator.transform.localScale = localScale;
					_separator.transform.localPosition = this.separator.transform.localPosition;
					objectList.Add(_separator);
				}
				else if (!string.IsNullOrEmpty(label.mail))
				{
					GameObject _mail = Instantiate(this.link.gameObject) as GameObject;
					_mail.SetActive(true);
					Vector3 localScale = this.link.transform.localScale;
					_mail.transform.parent = this.link.transform.parent;
					_mail.transform.localScale = localScale;
					_mail.transform.localPosition = this.link.transform.localPosition;
					_mail.GetComponent<UILabel>().text = label.mail;
					objectList.Add(_mail);
				}
				else if (!string.IsNullOrEmpty(label.image))
				{
					GameObject imageObj = Instantiate(image.gameObject) as GameObject;
					imageObj.SetActive(true);
					imageObj.transform.parent = image.transform.parent;
					imageObj.transform.localScale = new Vector3(1, 1, 1);
					if (dicTex != null && dicTex.ContainsKey(label.image))
					{
						imageObj.GetComponent<UITexture>().mainTexture = dicTex[label.image];
					}

					// Sizes the widget to its texture so that set reads the image's real height.
					imageObj.GetComponent<UITexture>().MakePixelPerfect();
					imageObj.transform.localPosition = image.transform.localPosition;
					objectList.Add(imageObj);
				}
				else if (label.arg.Length > 0)
				{
					//前回の情報をとる
					//文字置き換え
					int lastElement = objectList.Count - 1;
					GameObject[] objectArray = (GameObject[])objectList.ToArray(typeof(GameObject));
					// With no earlier item there is nothing to fill, so the entry is skipped.
					if (lastElement < 0)
					{
						continue;
					}

					if (objectArray[lastElement].GetComponent<UILabel>())
					{
						GameObject lastObj = objectArray[lastElement];

						int number = 0;
						if (label.arg[0] == "MAGIC_STONE")
						{
							//購入分
							number = this.stoneHistories.charged_stone;
						}
						else if (label.arg[0] == "FREE_MAGIC_STONE")
						{
							//無償
							number = this.stoneHistories.free_stone;
						}
						lastObj.GetComponent<UILabel>().text = string.Format(lastObj.GetComponent<UILabel>().text, number);
						objectList.RemoveAt(lastElement);
						objectList.Add(lastObj);
					}
				}
			}
		}

		// Help pages start 30 pixels lower than rule pages.
		int height = (uiType == ResponseMenuBase.ResponseUIType.Help) ? 30 : 0;
		set(height);

		// Removes the templates now that the clones exist; for image, label and separator this
		// destroys the components, whose objects were hidden above.
		Destroy(image);
		Destroy(this.label);
		Destroy(separator);
		Destroy(header);
		// The texture lookup is dropped after use; the clones keep their own texture references.
		dicTex = null;
	}

	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");

		// Set by disiableBackButton: the overlay then closes without reopening a list.
		if (isReturnMenu)
		{
			return;
		}

		// Reopens the list of the same type this page came from.
		UIManager.LoadOverlay("ResponseMenuBase", "Overlay", (GameObject menu) =>
		{
			if (pageType == ResponseMenuBase.ResponseUIType.Help)
			{
				menu.GetComponent<ResponseMenuBase>().InitializeMenu(ResponseMenuBase.ResponseUIType.Help, menu.GetComponent<UIPanel>().depth + 1);
			}
			else
			{
				menu.GetComponent<ResponseMenuBase>().InitializeMenu(ResponseMenuBase.ResponseUIType.Rule, menu.GetComponent<UIPanel>().depth + 1);
			}
		});
	}

	public void disiableBackButton()
	{
		this.isReturnMenu = true;
	}

	public void onClickMailAddress()
	{

		SoundManager.PlaySEWithSeNo(SeNo.Decide);

		//いざやった時にはmailアドレスに表示するやつ
		string defaultText = string.Empty;
		// The ID block is added to the body only when a contact code is configured.
		if (string.IsNullOrEmpty(Config.inviteCode_For_ContactUs))
		{
			defaultText =
			"・お問い合わせ内容\n" +
			"こちらにお問い合わせ内容を記入してください";
		}
		else
		{
			defaultText =
			"・お問い合わせ内容\n" +
			"こちらにお問い合わせ内容を記入してください";
			defaultText = defaultText + "\n\n\n\n・あなたのID\n" + Config.inviteCode_For_ContactUs;

			defaultText = defaultText + "\n※あなたのIDはお問い合わせの際に必要になりますので\n削除しないで下さい";
		}
		// Opens the platform mail composer with the support address, the subject and the prefilled
		// body.
		MySocialSystem.e_Mail("support@mail.example", "お問い合わせ", defaultText);
	}

}
