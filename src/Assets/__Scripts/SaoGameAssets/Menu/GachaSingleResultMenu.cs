/*
 * Overlay for a single pulled character. resTex is applied to UItex both on open and in Start.
 * setMajinData writes the name and rarity into the label and plays the finish sound, and the close
 * button closes the overlay.
 */
using UnityEngine;
using System.Collections;

public class GachaSingleResultMenu : UIBase {

	public UITexture UItex;
	public Texture resTex;
	[SerializeField] private UILabel textLabel		= null;

	public override IEnumerator OnOpenUI() {
		base.OnOpenUI();
		Initialized = true;
		UItex.mainTexture = resTex;
		yield break;
	}

	protected override void Start() {
		base.Start();
		UItex.mainTexture = resTex;
	}

	protected override void Update() {
	}

	public void OnClickedCloseButton() {
		UIManager.CloseOverlay("Overlay");
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
	}

	public void setMajinData(MstMajin majinData) {
		textLabel.text = majinData.name + " を入手しました (星" + majinData.rarity + ")";
		SoundManager.PlaySEWithSeNo(SeNo.Finish);
	}
}
