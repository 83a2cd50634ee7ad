/*
 * Debug menu shown as an overlay. Each button plays a sound effect, then closes the overlay,
 * erases data through the boot scene, or runs a model request under a connecting mask and reports
 * it in a PopUpMenu loaded into the same "Overlay" slot.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DbgMenu : UIBase{
    [SerializeField] private UILabel IDLabel;

	protected override void Start () {
	}
	
	protected override void Update () {
	}

	public void OnClickedCloseButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);


		UIManager.CloseOverlay("Overlay");
	}

	public void OnClickedDataEraseButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		
		UIManager.LoadOverlay("PopUpMenu","Overlay",(obj)=>{
			obj.GetComponent<PopUpMenu>().setPopMenu(()=>{

				// Erasing waits for the popup callback, then loads BootMenu and calls deleteData
				// on it.
				UIManager.NextScene("BootMenu",true,false,(obj2)=>{
					obj2.GetComponent<BootMenu>().deleteData();
					UIManager.DestroyOverlay("Overlay"); //別シーンに行くときにオーバーレイ削除
				});
			},"データを削除しました。","閉じる",true,350);
		});
	}

	public void OnClickedFullOpenButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		
		StartCoroutine(COpenStory());
    }

	public IEnumerator COpenStory(){
		UIManager.ConnectingMask(true);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.OpenStory((res)=>{
		}));
		// The mask is lifted only after the request finishes, because the OpenStory callback is
		// empty.
		UIManager.ConnectingMask(false);


		UIManager.LoadOverlay("PopUpMenu","Overlay",(obj2)=>{
			obj2.GetComponent<PopUpMenu>().setPopMenu(()=>{

			},"全開放しました","閉じる",true,350);
		});

    }

	public void OnClickedStaminaButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide);

		StartCoroutine(healConnect());
    }

	private IEnumerator healConnect(){
		UIManager.ConnectingMask(true);
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.DbgRecoverStamina((res)=>{
			ModelManager.UserDataModel.setNewStaminaParam(res.stamina);
			DefaultHeader.HeaderUpdate();

			// Here the mask clears inside the callback, after stamina and header refresh.
			UIManager.ConnectingMask(false);
		}));
		
		UIManager.LoadOverlay("PopUpMenu","Overlay",(obj2)=>{
			obj2.GetComponent<PopUpMenu>().setPopMenu(()=>{

			},"全回復しました","閉じる",true,350);
		});
		
		yield break;
	}

	public override IEnumerator OnOpenUI ()
	{
		// The label is optional; without it no ID is shown.
		if (IDLabel != null) {
			IDLabel.text = "ユーザーID:" + ModelManager.UserDataModel.uParam.id;
		
        }
		return base.OnOpenUI ();
	}
}
