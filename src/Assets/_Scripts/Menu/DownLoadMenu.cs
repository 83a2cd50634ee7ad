/*
 * Shows a progress percentage and bar that rise by one count per frame. Once the bar is full, any
 * key press moves to the login bonus menu or to MyMenu, depending on an inspector flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownLoadMenu : UIBase
{
    [SerializeField] private UILabel parcentLabel;
    [SerializeField] private UISprite parcentBarSprite;

    private int nowDownloadCnt;
    [SerializeField] private bool nextLoginBonusMenuFlg = true; //flgがtrueだったらログインボーナスメニューに遷移
    private int maxDownloadCnt = 100;

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();

        InitMenu();
        Initialized = true;
        yield break;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        //downloadCntが100になったら画面をタップすると次のメニューに遷移する
        int nowParcent = nowDownloadCnt * 100 / maxDownloadCnt;

        if (nowParcent < 100)
        {
            nowDownloadCnt++;
        }
        else
        {
            nowParcent = 100;
        }

        this.parcentLabel.text = "" + nowParcent + "%";
        this.parcentBarSprite.fillAmount = nowParcent / 100f;

        if (nowParcent == 100)
        {
            // anyKeyDown is true only on the frame a key is pressed, so NextScene runs once per
            // press.
            if (Input.anyKeyDown)
            {
                if (this.nextLoginBonusMenuFlg == true)
                {
                    UIManager.NextScene("LoginBonusMenu");
                }
                else
                {
                    UIManager.NextScene("MyMenu");
                }
            }
        }
    }

    private void InitMenu()
    {
    }
}
