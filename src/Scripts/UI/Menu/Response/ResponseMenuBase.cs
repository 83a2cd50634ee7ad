/*
 * Builds a scrollable list of help or rule entries fetched from the server, one cloned button per
 * entry, and sends taps on them to the detail overlay. InitializeMenu starts GetMstHelp.
 * GetMstHelp waits for the help master, clones the hidden template button into the grid, stores
 * each entry's parsed content on its HelpButton, sets the heading, then destroys the template and
 * reveals the panel. A tap passes the parsed content to OnClickContent. OnClickContent collects
 * the entry's image names into ResponseMenuContentBase.loadTextureList before loading that
 * overlay, so the overlay can fetch the textures while it opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResponseMenuBase : UIBase
{

	public enum ResponseUIType
	{
		Help = 1,
		Rule = 2
	}

	[SerializeField]
	private GameObject scrollView;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private GameObject target;

	[SerializeField]
	private GameObject menuButton;

	public MstHelp[] mstHelp;

	//ヘルプ情報をセットする
	public void InitializeMenu(ResponseUIType setUIType, int setDepth)
	{
		StartCoroutine(GetMstHelp(setUIType, setDepth));
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		this.Initialized = true;
		// A fixed depth of 91 keeps this panel below the content overlay, which uses 96 and 97.
		this.GetComponent<UIPanel>().depth = 91;
		yield break;
	}

	protected override void Awake()
	{
		base.Awake();
		// Stays hidden until GetMstHelp has filled the grid, so a half-built list is never shown.
		target.SetActive(false);
	}

	protected override void Update() { }

	//戻るボタンを押した時
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
		UIManager.LoadOverlay("HomeRootMenu", "Overlay");
	}

	//ボタンを押した時
	public void OnClickHelpButton(GameObject obj)
	{
		HelpButton helpButton = obj.GetComponent<HelpButton>();
		OnClickContent(helpButton.HelpData, helpButton.uiType, helpButton.strTitle, helpButton.dicTex);
	}

	public void OnClickContent(HelpData helpData, ResponseUIType uiType, string strTitle, Dictionary<string, Texture2D> dicTex)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.CloseOverlay("Overlay");

		List<string> lstImage = new List<string>();
		foreach (var page in helpData.help)
		{
			foreach (var label in page.label)
			{
				if (!string.IsNullOrEmpty(label.image))
				{
					lstImage.Add(label.image);
				}
			}
		}

		// With no images the static field is left untouched; the content overlay resets it to null
		// after it has used it.
		if (lstImage.Count > 0)
		{
			ResponseMenuContentBase.loadTextureList = lstImage;
		}

		// setPage runs in the load callback, once the overlay instance exists.
		UIManager.LoadOverlay("ResponseMenuContentBase", "Overlay", (GameObject obj) =>
		{
			obj.GetComponent<ResponseMenuContentBase>().setPage(helpData, uiType, strTitle);
		});
	}

	//お問合せボタンを押した時
	public void OnClickQueryButton()
	{
		UIManager.CloseOverlay("Overlay");
		UIManager.LoadOverlay("QueryMenu", "Overlay");
	}

	public IEnumerator GetMstHelp(ResponseUIType setUIType, int setDepth)
	{
		// Waits for the request to finish; the callback stores the entries before the loop below
		// reads mstHelp.
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetHelpMaster((int)setUIType, (GetHelpMasterParam res) =>
		{
			this.mstHelp = res.help_data;
		}));

		GameObject grid = scrollView.transform.FindChild("Grid").gameObject;
		// The template is hidden so that it does not show in the grid; each clone is switched on
		// individually.
		menuButton.SetActive(false);

		foreach (MstHelp help in mstHelp)
		{
			GameObject button = Instantiate(menuButton) as GameObject;
			button.SetActive(true);
			button.transform.parent = grid.transform;
			// Setting transform.parent keeps world scale, so local scale is reset to 1 to match
			// the grid.
			button.transform.localScale = new Vector2(1, 1);
			button.transform.FindChild("Label").GetComponent<UILabel>().text = help.title;
			HelpButton helpButton = button.transform.FindChild("Frame").GetComponent<HelpButton>();

			// The content string is parsed into HelpData once here, so a tap needs no further
			// parsing.
			helpButton.HelpData = APIBase.ToObject<HelpData>(help.content);
			helpButton.uiType = setUIType;
			helpButton.strTitle = help.title;
		}

		// Any type other than Help, which here means Rule, gets the second heading.
		if (setUIType == ResponseMenuBase.ResponseUIType.Help)
		{
			title.text = "ヘルプ";
		}
		else
		{
			title.text = "その他";
		}

		Destroy(menuButton);
		// Asks the grid to lay out its new children on its next update.
		grid.GetComponent<UIGrid>().repositionNow = true;
		target.SetActive(true);

		yield break;
	}
}
