/*
 * Lets the player spend magic stones to refill stamina, with a cost of 10 held in HEAL_COST. The
 * heal button works out the stamina gap and checks the stone count, then shows one of three
 * popups: stamina already full, not enough stones, or a confirmation. Only a positive answer on
 * the confirmation starts healConnect. healConnect masks input, waits on the server recovery
 * request, and writes the returned stamina and stone values into the user model. It then refreshes
 * the header and shows a completion popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * ShopStaminaHealMenu
 * スタミナ回復メニュー
 */
public class ShopStaminaHealMenu :  UIBase
{
	public ShopStaminaHealMenu ()
	{}

    // 定数
    private const int HEAL_COST = 10;


    // UI
    [SerializeField] UILabel costLabel;                 // 回復に必要な魔石

	// 初期化処理
	public override IEnumerator OnOpenUI ()
    {
        // Panel depth 91 sets the NGUI draw order, so this panel is drawn above panels with lower
        // depth.
        GetComponent<UIPanel>().depth = 91;

        Initialized = true;

        // With HEAL_COST at 10, the label reads "×10".
        costLabel.text = "×" + HEAL_COST;

        yield break;
	}

	// Use this for initialization
	protected override void Start ()
    {
    }
	
	// Update is called once per frame
	protected override void Update ()
    { 
    }


    // 回復メニューを閉じる
    public void OnClickedCloseButton()
    {
        // 閉じるためのSEを設置する
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);

        // 閉じる
        UIManager.CloseOverlay("Overlay");
    }


    // ヒールボタンを押された
    public void OnClickedHealButton()
    {
        // ヒールしつつメニューを閉じるためのSEを設置する
        SoundManager.PlaySEWithSeNo(SeNo.Decide);

        // 回復すべき体力の取得
        int recoverVolume = ModelManager.UserDataModel.uParam.max_stamina - ModelManager.UserDataModel.stamina;

        // 所持している魔光石の取得
        int myStone = ModelManager.UserDataModel.uParam.magic_stone;
        
        // もし全回復しているなら
        if (recoverVolume == 0)
        {
            //このまま
            UIManager.LoadOverlay (
                "PopUpMenu",
                "Overlay",
                (obj) =>
                {
                    // No stamina is missing (for example max 50 and current 50), so only an
                    // information popup appears and no request or stone check happens.
                    obj.GetComponent<PopUpMenu>().setPopMenu("体力が満タンです", "閉じる", true, 350);
                }
           );
            
        }
        else
        {
            // シーン名取得
            string sceneName = UIManager.GetCurentSceneName();

            // 魔光石が足りない場合
            if (ModelManager.UserDataModel.uParam.magic_stone < HEAL_COST)
            {
                // ショップでの魔光石不足メッセージ
                if (sceneName == "ShopMenu")
                {
                    // In the ShopMenu scene a plain popup with an empty callback reports the
                    // shortage and leaves this menu in place.
                    UIManager.LoadOverlay (
                        "PopUpMenu",
                        "Overlay",
                        (obj) =>
                        {
                            obj.GetComponent<PopUpMenu>().setPopMenu(
                                () =>
                                {

                                },
                                "魔光石が不足しています",
                                "閉じる",
                                true,
                                350
                            );
                        }
                    );
                }
                // ストーリー、クエスト中の魔光石不足メッセージ
                else
                {
                    // ストーリー中に表示する場合用
                    UIManager.DestroyOverlay("Overlay");
                    // Outside the shop scene, the Overlay slot is destroyed first and then the
                    // select popup is loaded into that same slot.
                    UIManager.LoadOverlay (
                        "PopUpSelectMenu",
                        "Overlay",
                        (obj) =>
                        {
                            obj.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
                        }
                    );
                }

                // Returning here keeps the spend prompt from appearing. For example, 7 stones is
                // below 10, so the player sees only the shortage popup.
                return;
            }

            // 抜けてきたのなら魔光石が消費できるというわけなので、魔光石消費を訪ねる
            UIManager.LoadOverlay (
                "PopUpSelectMenu",
                "Overlay",
                (obj) =>
                {
                    // The prompt receives the current stones and the stones left after paying, for
                    // example 25 and 15. Any answer other than POSITIVE does nothing.
                    obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone (
                        (num) =>
                        {
                            // はいを押されて
                            if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
                            {
                                // 通信
                                StartCoroutine(healConnect());
                            }
                        },
                        ("魔光石" + HEAL_COST + "個消費して\n体力を全回復させます\nよろしいですか？"),
                        myStone,
                        myStone - HEAL_COST
                    );
                }
            );
        }
    }


    // ヒール
    IEnumerator healConnect()
    {
        // The mask goes up before the request and is cleared only inside the response callback,
        // after the model and header have been updated.
        UIManager.ConnectingMask(true);

        // Yields on the recovery request, so the voice and the completion popup come after it.
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.RecoverStamina(
                (res) =>
                {
                    // Stamina is taken from the server response rather than set to max_stamina
                    // locally.
                    ModelManager.UserDataModel.setNewStaminaParam(
                        res.stamina,
                        0,
                        -1
                    );
                    // The stone count is overwritten with the server value, not reduced by
                    // HEAL_COST on the client.
                    ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;

                    // DefaultHeaderを更新する
                    DefaultHeader.HeaderUpdate();

                    UIManager.ConnectingMask(false);
                }
            )
        );

        // 「またいつでもどうぞ」と言われる
        if (UIManager.GetCurentSceneName() == "ShopMenu")
        {
            // ボイス音量を取得して再生；
            float volume = SoundManager.GetCharaVoiceVolume(1004);
            // ヌンリィのsys_00002のボイス再生
            SoundManager.PlayVoiceAssetBundleStringPath(
                "npcMenu",
                "nunly",
                "sys_00002_05.mp3",
                volume);
        }

        // 回復完了を表示
        UIManager.LoadOverlay (
            "PopUpMenu",
            "Overlay",
            (obj2) =>
            {
                // The completion popup appears in every scene; only the voice line is limited to
                // ShopMenu.
                obj2.GetComponent<PopUpMenu>().setPopMenu(
                    () =>
                    {

                    }, 
                    "回復しました", 
                    "閉じる", 
                    true, 
                    350
                );
            }
        );
    }
}
