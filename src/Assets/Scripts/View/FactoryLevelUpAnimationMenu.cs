/*
 * Plays the workshop level-up animation under the 3D camera and, when it finishes, closes this
 * overlay and may open a result popup. setUpGradeAnim starts the upgrade-start animation, and
 * setCompleteAnim starts the level-up animation and builds popUpMessage from the counts of added
 * machines. Update polls whichever Animator was stored last. Only a non-empty popUpMessage opens
 * FactoryAvaterCreatedMenu, which receives the text through setData_machine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FactoryLevelUpAnimationMenu : UIBase {
	[ SerializeField ]
	private GameObject levelUpPrefab;
	[ SerializeField ]
	private GameObject startUpgreatPrefab;
	[ SerializeField ]
	private Camera cam3D;
	private Animator    animator;
	private string popUpMessage;
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		// Raises this panel's draw depth so it renders above panels with a lower depth.
		gameObject.GetComponent<UIPanel>().depth = 91;
		yield break;
	}
	
	// Use this for initialization
	protected override void Start () {
	}
	
	// Update is called once per frame
	protected override void Update () {

		// Nothing happens until one of the set…Anim methods has stored an Animator.
		if( animator== null )
		{
			return;
		}
		
		animator.enabled = true;
		
		// normalizedTime reaches 1.0 at the end of the first pass through the current state on
		// layer 0.
		if( 1.0f <= animator.GetCurrentAnimatorStateInfo (0).normalizedTime ) {
			UIManager.CloseOverlay("Overlay");
			if( !string.IsNullOrEmpty( popUpMessage ) ) {

				UIManager.LoadOverlay( "FactoryAvaterCreatedMenu" , "Overlay" , (GameObject menuObj) => {
					
					SoundManager.PlayBGM(BgmNo.FACTORY , 0 , 0 ,1,1,0 , 1 ,0 ) ;
					SoundManager.PlayJingle_BgmHarfVol(SeNo.GenieGet4) ;
					
					float vol	= SoundManager.GetCharaVoiceVolume(1005);
					SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_6, vol);
					
					menuObj.GetComponent<FactoryAvaterCreatedMenu>().setData_machine(popUpMessage);
				},false);
			}
		}
	}
	
	public void setUpGradeAnim() {
		SoundManager.PlayJingle_BgmHarfVol(SeNo.FactoryLvUpEnd) ;
		GameObject anime = Instantiate(startUpgreatPrefab) as GameObject;
		float vol	= SoundManager.GetCharaVoiceVolume(1005);
		SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_5, vol);
		// The animation is parented to the 3D camera at its local origin, so it stays in front of
		// that camera.
		anime.transform.parent = cam3D.transform;
		anime.transform.localPosition = Vector3.zero;
		animator = anime.GetComponent<Animator>();
	}
	
	public void setCompleteAnim( Dictionary<MachineType, int> dic ) {
		SoundManager.PlayJingle_BgmHarfVol(SeNo.FactoryLvUp) ;
		GameObject anime = Instantiate(levelUpPrefab) as GameObject;
		anime.transform.parent = cam3D.transform;
		anime.transform.localPosition = Vector3.zero;
		animator = anime.GetComponent<Animator>();
		this.popUpMessage = string.Empty;
		// Only counts above zero add a line: {EtherMachine: 2, EtherTank: 0} yields a single line
		// for EtherMachine with 2.
		foreach( MachineType mType in dic.Keys ) {
			if( dic[mType] > 0 ) {
				switch( mType ) {
				case MachineType.AvaterMachine:
					this.popUpMessage += "テーラーマシンが" + dic[mType] + "個増えました\n";
					break;
				case MachineType.DarkEtherMachine:
					this.popUpMessage += "ハイリーンメーカーが" + dic[mType] + "個増えました\n";
					break;
				case MachineType.DarkEtherTank:
					this.popUpMessage += "ハイリーンストッカーが" + dic[mType] + "個増えました\n";
					break;
				case MachineType.EtherMachine:
					this.popUpMessage += "リーンメーカーが" + dic[mType] + "個増えました\n";
					break;
				case MachineType.EtherTank:
					this.popUpMessage += "リーンストッカーが" + dic[mType] + "個増えました\n";
					break;
				}
			}
		}

		// With no positive counts the fallback text is used, so a completed level-up always
		// produces a popup.
		if( string.IsNullOrEmpty( popUpMessage ) ) {
			this.popUpMessage = "工房レベルが上がりました";
		}
	}
}
