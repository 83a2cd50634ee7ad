/*
 * A game-over overlay. On start it shows the player's magic stone count from the user model, and
 * its next button plays the decide sound, retires the game and closes the overlay.
 */
using UnityEngine;

public class GameOverMenu : UIBase {

	[SerializeField] UILabel MagicStoneLabel;
	private const int MAGIC_STONE_CONSUMPTION = 10;
	private const float WAIT_TIME = 10.0f;

	public void OnClickNextButton() {
		SoundManager.PlaySEWithSeNo( SeNo.Decide, 
		                            0.0f, 1.0f, false);
		GameManager.RetireGame();
		UIManager.CloseOverlay( "Overlay" );
	}

	protected override void Start ()
	{
		
		MagicStoneLabel.text = "[000000]所持魔光石: [ff0000]" + ModelManager.UserDataModel.uParam.magic_stone.ToString() + "[000000] 個";
		Initialized = true;
	}

	// Update is called once per frame
	protected override void Update () {
		if (Initialized == false) {
			return;
		}
	}
}
