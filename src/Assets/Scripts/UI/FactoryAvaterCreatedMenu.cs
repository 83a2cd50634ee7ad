/*
 * Shows the result popup when a factory job finishes, either a finished costume or a plain machine
 * message. Awake hides both boards and both costume panels. The caller then fills one of them
 * through setData_avatar or setData_machine, which enables that board and plays the popup
 * animation. For a costume, the icon is loaded by the loadParts coroutine, which is started by
 * name so that both exit paths can stop it before unloading the icon. While the popup is open, the
 * shared FactoryObjectBase.objectTapEnable flag is off, and the close button turns it back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//テーラーマシンの出来上がり画面
public class FactoryAvaterCreatedMenu : UIBase
{
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        Initialized = true;

        GetComponent<UIPanel>().depth = 91;

        yield break;
    }

    [SerializeField]
    CompleteBoard factoryBoard;
    [SerializeField]
    CompleteBoard avatarBoard;
    [SerializeField]
    GameObject parentObj;

    AvatarParts _parts;
    UITexture avatarTexture { get { return _avatarTexture; } }
    [SerializeField]
    GameObject avatarPanel_limit;
    [SerializeField]
    GameObject avatarPanel_normal;
    [SerializeField]
    UITexture _avatarTexture;
    bool isAvaterLimit;

    protected override void Awake()
    {
        factoryBoard.setEnable(false);
        avatarBoard.setEnable(false);
        avatarPanel_limit.SetActive(false);
        avatarPanel_normal.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        // Blocks taps on factory objects behind the popup; closeFlg sets the flag back to true.
        FactoryObjectBase.objectTapEnable = false;
    }

    protected override void Update()
    {

    }

    //クロークメニューに遷移する時のやつ
    public void OnClickedCloakButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        UIManager.CloseOverlay("Overlay");
        UIManager.NextScene("CloakMenu");

        // loadParts was started by name in setData_avatar, so it must also be stopped by name;
        // this ends any icon load that is still polling before the texture is unloaded.
        StopCoroutine("loadParts");
        AvatarPartsManager.UnloadIconTexture(_parts);
    }

    /// <summary>
    /// Stays false until the popup animation's completion callback runs, so OnTapedOutOfFrame
    /// ignores taps made during the opening animation.
    /// </summary>
    bool canOutOfFrameTouch;
    //アバターの完成通知
    public void setData_avatar(AvatarMachineData aData)
    {
        UserParam uParam = ModelManager.UserDataModel.uParam;
        // When the equipped count has reached the slot limit (for example max 20 and count 20),
        // the limit panel is shown and closeFlg later shows the overflow popup. Otherwise the
        // local equips_count is raised by one, so the next check counts the new costume.
        if (uParam.max_equip_slot <= uParam.equips_count)
        {
            isAvaterLimit = true;
            avatarPanel_limit.SetActive(true);
        }
        else
        {
            isAvaterLimit = false;
            avatarPanel_normal.SetActive(true);
            uParam.equips_count++;
        }
        avatarBoard.setEnable(true);

        UIAnimationManager.play(parentObj, () =>
        {
            avatarBoard.titleAnimation();
            canOutOfFrameTouch = true;
        }, UIAnimationType.Overlay_Popup1);
        avatarBoard.text.text = aData.recipeName + "\nが完成しました！";

        // The created id is passed on as the icon id, and the coroutine is started by name so
        // StopCoroutine("loadParts") can reach it.
        StartCoroutine("loadParts", aData.createAvaterID);

        SoundManager.PlayJingle_BgmHarfVol(SeNo.FactoryAvatarGetLow);

        //ポポノのしゃべる
        float voiceVol = SoundManager.GetCharaVoiceVolume(1005);
        SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_2, voiceVol);
    }

    //クローク管理を参考に、非同期でアイコンデータを生成
    IEnumerator loadParts(int avaterID)
    {
        // The id is cast to AvatarParts and kept in _parts, so the close and cloak paths unload
        // the same icon.
        _parts = (AvatarParts)avaterID;

        AvatarPartsManager.Instance.LoadIcon(_parts);

        Texture tex = AvatarPartsManager.GetIconTexture(_parts);
        // Fast path for when the icon is already available right after LoadIcon.
        if (tex)
        {
            avatarTexture.gameObject.SetActive(false);
            avatarTexture.mainTexture = tex;
            avatarTexture.gameObject.SetActive(true);
            yield break;
        }

        // Otherwise polls once per frame until GetIconTexture returns a texture; there is no
        // timeout, so the loop ends only on success or when StopCoroutine stops it.
        while (tex == null)
        {
            tex = AvatarPartsManager.GetIconTexture(_parts);
            if (tex)
            {
                avatarTexture.gameObject.SetActive(false);
                avatarTexture.mainTexture = tex;
                avatarTexture.gameObject.SetActive(true);

                Debug.Log("読み込み完了");
                yield break;
            }
            yield return 0;
        }
    }

    //マシンの通知
    public void setData_machine(string message)
    {
        // Only the machine board is enabled here; the costume panels stay hidden as Awake left
        // them.
        factoryBoard.setEnable(true);
        
        UIAnimationManager.play(parentObj, () =>
        {
            factoryBoard.titleAnimation();
            canOutOfFrameTouch = true;
        }, UIAnimationType.Overlay_Popup1);
        factoryBoard.text.text = message;
    }

    //閉じるボタン
    public void OnClickedCloseButton()
    {
        StartCoroutine(closeFlg());
    }

    private IEnumerator closeFlg()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        // The rest of the close runs at the end of the frame, after the cancel sound has been
        // started.
        yield return new WaitForEndOfFrame();

        FactoryObjectBase.objectTapEnable = true;
        UIManager.CloseOverlay("Overlay");

        StopCoroutine("loadParts");
        AvatarPartsManager.UnloadIconTexture(_parts);

        // isAvaterLimit was set in setData_avatar; in the over-limit case a popup tells the player
        // the costume was sent to the present box.
        if (isAvaterLimit)
        {
            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu("所持枠を超えた衣装は\n\nプレゼントボックスへ送られました", "閉じる", true, 350);
            });
        }
    }

    public void OnTapedOutOfFrame()
    {
        if (!canOutOfFrameTouch)
            return;
        OnClickedCloseButton();
    }

    [System.Serializable]
    class CompleteBoard
    {
        [SerializeField]
        public GameObject board;
        [SerializeField]
        public TweenScale sTween;
        [SerializeField]
        public UILabel text;

        /// <summary>
        /// Enabling shows the board but hides the scale tween's object; titleAnimation shows that
        /// object again from the popup's animation callback.
        /// </summary>
        public void setEnable(bool flg)
        {
            if (flg)
            {
                sTween.gameObject.SetActive(false);
                board.SetActive(true);
            }
            else
            {
                board.SetActive(false);
            }
        }

        public void titleAnimation()
        {
            sTween.gameObject.SetActive(true);
            sTween.enabled = true;
            // ResetToBeginning restarts the scale tween from its start value each time the title
            // is shown.
            sTween.ResetToBeginning();
        }
    }
}
