/*
 * Opens the coin exchange overlay from the sell button. The overlay's loader then hands the new
 * object to one of three callbacks, and each callback sets the overlay's CoinExchangeMenuBase to
 * one display mode: confirm, finished or not enough stones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinExchangeMenu : UIBase {

    public override IEnumerator OnOpenUI(){
        base.OnOpenUI();
        Initialized = true;
        yield break;
    }
	protected override void Start () {
    }
	
	protected override void Update () {
	
	}

    public void OnClickedlistSellButton(){
        // Check is passed as the load callback, so the overlay always opens in confirm mode.
        UIManager.LoadOverlay("CoinExchangeMenuBase", "Overlay",Check);
    }

    //確認表示
    public void Check(GameObject menu){
        // Guards against the loader passing a null object.
        if (menu != null) {
            menu.GetComponent<CoinExchangeMenuBase>().InitializeMenu(CoinExchangeMenuBase.SettingUIType.Check);
        }
    }

    //完了表示
    public void Finish(GameObject menu){
        if (menu != null) {
            menu.GetComponent<CoinExchangeMenuBase>().InitializeMenu(CoinExchangeMenuBase.SettingUIType.Finish);
        }
    }

    //不足表示
    public void StoneInsufficient(GameObject menu){
        if (menu != null) {
            menu.GetComponent<CoinExchangeMenuBase>().InitializeMenu(CoinExchangeMenuBase.SettingUIType.StoneInsufficient);
        }
    }
}
