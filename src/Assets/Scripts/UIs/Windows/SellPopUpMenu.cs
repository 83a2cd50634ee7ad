/*
 * Confirmation popup for selling the selected units. GetSellData takes the current and gained
 * amounts of three currencies plus the parameters of the selected units. It builds warning text
 * from the user's current totals and the selection, shows either the warning panel or the plain
 * panel, and fills both sets of before and after labels with capped values. Confirming calls
 * OnClickSellOverlayButton on the GenieSellMenu found by name, then hides both panels and closes
 * the overlay; cancelling only closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SellPopUpMenu : UIBase{

    public delegate void closeFunc();

    private const int DEFAULT_HEIGHT = 350;

    [SerializeField] private GameObject parentObj;

    [SerializeField] private UILabel nowMoneyText;
    [SerializeField] private UILabel getMoneyText;
    [SerializeField] private UILabel worningText;
    [SerializeField] private UILabel nowPieceText;
    [SerializeField] private UILabel getPieceText;

    [SerializeField] private UILabel notWorningNowMoneyText;
    [SerializeField] private UILabel notWorningGetMoneyText;
    [SerializeField] private UILabel notWorningNowPieceText;
    [SerializeField] private UILabel notWorningGetPieceText;

    [SerializeField] private GameObject worningPopUp;
    [SerializeField] private GameObject notWorningPopUp;

    [SerializeField] private UILabel nowMPText;
    [SerializeField] private UILabel getMPText;

    [SerializeField] private UILabel notWorningNowMPText;
    [SerializeField] private UILabel notWorningGetMPText;

    int layoutHeight;

    string[] sellIDs;

    /// <summary>
    /// Rebuilt from empty on each GetSellData call, so warnings from an earlier call do not carry
    /// over.
    /// </summary>
    string finalWorningText = "";

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        InitMenu();
        Initialized = true;
        yield break;
    }

    protected override void Start()
    {
        parentObj.SetActive(true);
        base.Start();
    }

    protected override void Update()
    {

    }

    private void InitMenu()
    {
        // Both panels start hidden; GetSellData turns exactly one of them on.
        worningPopUp.SetActive(false);
        notWorningPopUp.SetActive(false);
    }

    public void OnClickedCancelButton()
    {
        SoundManager.PlaySEWithSeNo( SeNo.Cancel, 0.0f, 1.0f, false );
        UIManager.CloseOverlay("Overlay");
    }

    public void OnClickedSellButton()
    {
        SoundManager.PlaySEWithSeNo( SeNo.Decide, 0.0f, 1.0f, false );

        // Depends on an active object named GenieSellMenu in the scene, because GameObject.Find
        // searches only active objects.
        var sellMenu = GameObject.Find("GenieSellMenu").GetComponent<GenieSellMenu>();
        sellMenu.OnClickSellOverlayButton();
        InitMenu();
            UIManager.CloseOverlay("Overlay");
    }

    public void GetSellData(int _nowMoney, int _getMoney, int _nowPiece, int _getPiece, int _nowMP, int _getMP, List<UserMajinParam> paramList)
    {
        //売却ボタンで出現する警告テキスト
        string cashOver = "[fa401e]※グラが上限を超えています";
        string pieceOver = "[fa401e]※魔神のカケラが上限を超えています";
        string jewel4OrOver = "[fa401e]※★４以上の魔神が含まれています";
        string levelUpOver = "[fa401e]※レベルアップ済みの魔神がいます";
        string mlbOver = "[fa401e]※限界突破済みの魔神がいます";

        //警告文出現の判定に使う
        bool cashWorning = false;
        bool pieceWorning = false;
        bool jewelWorning = false;
        bool levelUpWorning = false;
        bool mlbWorning = false;

        finalWorningText = "";

        //グラ上限に達しているなら
        if (ModelManager.UserDataModel.uParam.gold > 99999999)
        {
            //警告テキストを出現させる
            cashWorning = true;
            finalWorningText += cashOver + "\n";
        }
        // Gold warns only when strictly above 99999999, but pieces warn once they reach 99999, the
        // same cap used for the piece totals below.
        if (ModelManager.UserDataModel.uParam.majin_piece >= 99999)
        {
            //警告テキストを出現させる
            pieceWorning = true;
            finalWorningText += pieceOver + "\n";
        }

        Debug.Log("NowGeniePiece ************* " + ModelManager.UserDataModel.uParam.majin_piece);



        // Each of the three unit warnings is added at most once, guarded by its flag, however many
        // units match. Rarity 4 or more, any level other than 1, and any nonzero limit break each
        // trigger one.
        for (int i = 0; i < paramList.Count; i++)
        {
            //選択している魔神の中にレア度4以上がいるなら
            if (paramList[i].rarity >= 4 && jewelWorning == false)
            {
                jewelWorning = true;
                finalWorningText += jewel4OrOver + "\n";
            }

            //レベルアップ済みの魔神がいるなら
            if (paramList[i].level != 1 && levelUpWorning == false)
            {
                levelUpWorning = true;
                finalWorningText += levelUpOver + "\n";
            }

            //限界突破済みの魔神がいるなら
            if (paramList[i].limit_break != 0 && mlbWorning == false)
            {
                mlbWorning = true;
                finalWorningText += mlbOver;
            }

        }

        // Any single flag selects the warning panel. An empty selection, with both totals within
        // their limits, shows the plain panel.
        if (cashWorning || pieceWorning || jewelWorning || levelUpWorning || mlbWorning)
        {
            worningPopUp.SetActive(true);
            notWorningPopUp.SetActive(false);
            worningText.text = finalWorningText;
        }
        else
        {
            notWorningPopUp.SetActive(true);
            worningPopUp.SetActive(false);
        }

        // Each label pair is filled only when both labels are assigned. The after value adds the
        // gain to the current amount and caps the sum: a current 99999990 plus 20 shows 99999990
        // and 99999999.
        if (nowMoneyText != null && getMoneyText != null)
        {
            int realNowMoney = Mathf.Min(99999999, _nowMoney);
            int realGetMoney = Mathf.Min(99999999, _nowMoney + _getMoney);

            nowMoneyText.text = realNowMoney.ToString();
            getMoneyText.text = realGetMoney.ToString();
        }

        // The plain panel's labels get the same values as the warning panel's, so whichever panel
        // is visible shows matching numbers.
        if (notWorningNowMoneyText != null && notWorningGetMoneyText != null)
        {
            int realNowMoney = Mathf.Min(99999999, _nowMoney);
            int realGetMoney = Mathf.Min(99999999, _nowMoney + _getMoney);

            notWorningNowMoneyText.text = realNowMoney.ToString();
            notWorningGetMoneyText.text = realGetMoney.ToString();
        }

        // MP is capped at 99999999, the same as gold.
        if (nowMPText != null && getMPText != null)
        {
            int realNowMoney = Mathf.Min(99999999, _nowMP);
            int realGetMoney = Mathf.Min(99999999, _nowMP + _getMP);

            nowMPText.text = realNowMoney.ToString();
            getMPText.text = realGetMoney.ToString();
        }

        if (notWorningNowMPText != null && notWorningGetMPText != null)
        {
            int realNowMoney = Mathf.Min(99999999, _nowMP);
            int realGetMoney = Mathf.Min(99999999, _nowMP + _getMP);

            notWorningNowMPText.text = realNowMoney.ToString();
            notWorningGetMPText.text = realGetMoney.ToString();
        }

        // Pieces cap at 99999: a current 99990 plus 20 shows 99990 and 99999.
        if (nowPieceText != null && getPieceText != null)
        {
            int realNowPiece = Mathf.Min(99999, _nowPiece);
            int realGetPiece = Mathf.Min(99999, _nowPiece + _getPiece);
            nowPieceText.text = realNowPiece.ToString();
            getPieceText.text = realGetPiece.ToString();
        }

        if (notWorningNowPieceText != null && notWorningGetPieceText != null)
        {
            int realNowPiece = Mathf.Min(99999, _nowPiece);
            int realGetPiece = Mathf.Min(99999, _nowPiece + _getPiece);
            notWorningNowPieceText.text = realNowPiece.ToString();
            notWorningGetPieceText.text = realGetPiece.ToString();
        }
    }
}
