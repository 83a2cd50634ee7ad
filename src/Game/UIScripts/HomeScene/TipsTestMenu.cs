/*
 * Shows tips on the shared system loading screen for testing. DispTips activates and opens
 * UIManager.SystemNowLoading, makes its panel fully opaque and asks it for the given tip type, and
 * closing this menu hides and closes that screen again. Both steps do nothing when no loading
 * screen exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Master;

public class TipsTestMenu : UIBase
{
    #region Field
    private UISystemNowLoading nowLoadingMenu;
    #endregion

    #region Method

    #region OpenCloseCallback

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        Initialized = true;
        yield break;
    }

    public override IEnumerator OnCloseUI()
    {
        base.OnCloseUI();
        
        if (UIManager.SystemNowLoading != null)
        {
            UIManager.SystemNowLoading.gameObject.SetActive(false);
            UIManager.SystemNowLoading.OnCloseUI();
        }

        yield break;
    }

    #endregion

    /// <summary>
    /// TIPS表示
    /// </summary>
    /// <param name="type">Type.</param>
    private void DispTips(TipsType type)
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f);
        if (UIManager.SystemNowLoading != null)
        {
            UIManager.SystemNowLoading.gameObject.SetActive(true);
            UIManager.SystemNowLoading.OnOpenUI();
            // Forces full opacity after opening, so the tip shows whatever alpha the panel had
            // before.
            UIManager.SystemNowLoading.g_Panel.alpha = 1.0f;
            UIManager.SystemNowLoading.DispTips(type);
        }
    }

    #endregion
}
