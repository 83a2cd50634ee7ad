/*
 * Confirmation popup for upgrading either the atelier itself or a single factory machine.
 * setFactoryData fills the atelier board, while setMachineData fills the machine board and stores
 * the machine in selectData. Both also fill the shared name, level, cost and time board and decide
 * isLimitLevel. OnClickedLevelUpButton then shows a max-level popup, or sends the server upgrade
 * request for the atelier when selectData is null and for the machine otherwise. Each request
 * callback writes the returned gold back and refreshes the header, and the shared
 * FactoryObjectBase.objectTapEnable flag is off while the popup is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FactoryMachineLevelUpMenu : UIBase
{
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        Initialized = true;
        yield break;
    }


    /// <summary>
    /// Null in atelier mode; OnClickedLevelUpButton uses this to choose between the two upgrade
    /// requests.
    /// </summary>
    FactoryMachineBase selectData;
    [SerializeField]
    MachineBoard mBoard;
    [SerializeField]
    FactoryBoard fBoard;
    [SerializeField]
    BaseBoard baseBoard;

    /// <summary>
    /// Set by the two setData methods; when true, the level-up button shows a popup instead of
    /// sending a request.
    /// </summary>
    bool isLimitLevel;

    public override void endTween()
    {
        canOutOfFrameTouch = true;
    }

    protected override void Start()
    {
        FactoryObjectBase.objectTapEnable = false;
        base.Start();
    }

    protected override void Update()
    {

    }

    //工房レベルアップではこっち
    public void setFactoryData(int level)
    {
        mBoard.setEnable(false);
        fBoard.setEnable(true);

        MstAtelier data = ModelManager.MasterDataModel.GetMstAtelier(level);
        // Level 10 is the atelier cap here: level 9 can still go up, level 10 cannot.
        if (level >= 10)
        {
            isLimitLevel = true;
        }
        else
        {
            isLimitLevel = false;
        }


        //名前、レベル設定
        baseBoard.setName("工房レベルアップ", level);

        //コスト設定
        int myCoin = ModelManager.UserDataModel.uParam.gold;
        // Cost and time come from the current level's row: upgrade_gold as coins and upgrade_cost
        // as the time value that setCost formats.
        baseBoard.setCost(myCoin, data.upgrade_gold, data.upgrade_cost);

        fBoard.setData(level);
    }

    //機械のレベルアップ
    public void setMachineData(FactoryMachineBase mBaseData)
    {
        mBoard.setEnable(true);
        fBoard.setEnable(false);
        FactoryManager fManager = FactoryManager.getSingleton();
        // The atelier's current level row holds the highest level allowed for each machine kind,
        // which the cases below compare against.
        MstAtelier atelierData = ModelManager.MasterDataModel.GetMstAtelier(fManager.factoryLevel);

        selectData = mBaseData;

        //名前、レベル設定
        string name = FactoryManager.getMachineName(mBaseData.type);
        int level = mBaseData.level;
        baseBoard.setName(name, level);

        //スライダー計算のための一つ上のレベル
        int levelChange = Mathf.Min(level + 1, 10);

        //コスト設定
        int myCoin = ModelManager.UserDataModel.uParam.gold;
        int needCoin = 0;
        int time = 0;

        // Each case reads three master rows: the current level, the next level clamped to 10 (so a
        // machine at level 10 reads row 10 twice and shows +0), and level 10 as the slider's full
        // scale. The bool argument picks the dark variant of each table.
        switch (mBaseData.type)
        {
            case MachineType.EtherMachine:
                MstAetherGenerator mstEMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(false, level);
                MstAetherGenerator changedEMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(false, levelChange);
                MstAetherGenerator limitEMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(false, 10);
                needCoin = mstEMachine.upgrade_gold;
                time = mstEMachine.upgrade_cost;

                mBoard.setSlider(limitEMachine.volume,changedEMachine.volume, mstEMachine.volume);
                mBoard.setTag("生産量");

                // The machine is capped by the atelier: for example, with aether_generators_level
                // 3, a level-3 generator cannot be upgraded until the atelier level rises.
                if (level >= atelierData.aether_generators_level)
                {
                    isLimitLevel = true;
                }
                else
                {
                    isLimitLevel = false;
                }
                break;
            case MachineType.DarkEtherMachine:
                MstAetherGenerator mstDMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(true, level);
                MstAetherGenerator changedDMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(true, levelChange);
                MstAetherGenerator limitDMachine = ModelManager.MasterDataModel.GetMstAetherGenerator(true, 10);

                needCoin = mstDMachine.upgrade_gold;
                time = mstDMachine.upgrade_cost;
                mBoard.setSlider(limitDMachine.volume,changedDMachine.volume, mstDMachine.volume);
                mBoard.setTag("生産量");

                if (level >= atelierData.dark_aether_generators_level)
                {
                    isLimitLevel = true;
                }
                else
                {
                    isLimitLevel = false;
                }

                break;
            case MachineType.EtherTank:
                MstAetherTank mstEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(false, level);
                MstAetherTank changedEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(false, levelChange);
                MstAetherTank limitEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(false, 10);
                needCoin = mstEtherTank.upgrade_gold;
                time = mstEtherTank.upgrade_cost;
                mBoard.setSlider(limitEtherTank.volume,changedEtherTank.volume, mstEtherTank.volume);
                mBoard.setTag("収容量");

                if (level >= atelierData.aether_tank_level)
                {
                    isLimitLevel = true;
                }
                else
                {
                    isLimitLevel = false;
                }
                break;
            case MachineType.DarkEtherTank:
                MstAetherTank mstDarkEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(true, level);
                MstAetherTank changedDarkEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(true, levelChange);
                MstAetherTank limitDarkEtherTank = ModelManager.MasterDataModel.GetMstAetherTank(true, 10);

                needCoin = mstDarkEtherTank.upgrade_gold;
                time = mstDarkEtherTank.upgrade_cost;

                mBoard.setSlider(limitDarkEtherTank.volume,changedDarkEtherTank.volume, mstDarkEtherTank.volume);
                mBoard.setTag("収容量");

                if (level >= atelierData.dark_aether_tank_level)
                {
                    isLimitLevel = true;
                }
                else
                {
                    isLimitLevel = false;
                }
                break;
            // Factory leaves needCoin and time at 0 and isLimitLevel unchanged, so setCost shows a
            // zero cost and 00:00:00.
            case MachineType.Factory:

                break;
        }

        baseBoard.setCost(myCoin, needCoin, time);
    }

    public void OnClickedLevelUpButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        // Max-level case: only an informational popup is shown and no server request is made.
        if (isLimitLevel)
        {

            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                {
                }, "これ以上レベルが上がりません", "閉じる", true, 350);
            });
            return;
        }
        // A null selectData means setFactoryData prepared this popup.
        if (selectData == null)
        {
            StartCoroutine(levelUp_factory());
            return;
        }
        StartCoroutine(levelUp_machine());
    }

    private IEnumerator levelUp_machine()
    {
        UIManager.ConnectingMask(true);

        FactoryObjectBase.objectTapEnable = false;

        UserParam uParam = ModelManager.UserDataModel.uParam;
        // SetCoroutine waits for the facility upgrade request sent with the user's id, token and
        // the machine's server id; the response's gold replaces the local gold.
        yield return UIManager.SetCoroutine(ModelManager.MenuDataModel.StartUpgradeFacility(uParam.id, uParam.token, selectData.serverMachineID,
            (StartUpgradeFacilityResponseParam res) =>
            {
                // The machine's build timer is started from the response's upgrade_cost plus one,
                // so 600 becomes 601.
                selectData.startBulidingMachineF(res.upgrade_cost + 1);
                ModelManager.UserDataModel.uParam.gold = res.gold;
                DefaultHeader.HeaderUpdate();//先に所持コインだけ反映しておく
                FactoryObjectBase.objectTapEnable = true;
                UIManager.ConnectingMask(false);
                FactoryObjectBase.objectTapEnable = true;
            }));

        // After the request, this popup is closed and a confirmation popup with a sound effect and
        // a character voice takes its place.
        yield return new WaitForEndOfFrame();

        UIManager.CloseOverlay("Overlay");
        UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
        {
            SoundManager.PlaySEWithSeNo(SeNo.FactoryLvUpStart);
            //章音声再生追加
            float voiceVol = SoundManager.GetCharaVoiceVolume(1005);
            SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_3, voiceVol);
            obj.GetComponent<PopUpMenu>().setPopMenu("設備の強化を開始しました", "閉じる", true, 350);
        });
    }

    private IEnumerator levelUp_factory()
    {
        UserParam uParam = ModelManager.UserDataModel.uParam;
        FactoryManager fManager = FactoryManager.getSingleton();

        UIManager.ConnectingMask(true);
        FactoryObjectBase.objectTapEnable = false;

        // Unlike levelUp_machine, closing this popup and opening the level-up animation both
        // happen inside the response callback.
        yield return UIManager.SetCoroutine(ModelManager.MenuDataModel.StartUpgradeAtelier(uParam.id, uParam.token,
            (StartUpgradeAtelierResponseParam res) =>
            {
                // The atelier's upgrade timer likewise gets the response's upgrade_cost plus one.
                fManager.setUpGradeTime(res.upgrade_cost + 1);
                uParam.gold = res.gold;
                DefaultHeader.HeaderUpdate();//先に所持コインだけ反映しておく
                UIManager.ConnectingMask(false);

                FactoryObjectBase.objectTapEnable = true;

                UIManager.CloseOverlay("Overlay");

                UIManager.LoadOverlay("FactoryLevelUpAnimationMenu", "Overlay", (obj) =>
                {
                    obj.GetComponent<FactoryLevelUpAnimationMenu>().setUpGradeAnim();
                });
            }));
    }

    public void OnClickedCloseButton()
    {
        StartCoroutine("closeFlg");
    }

    /// <summary>
    /// Shared close path for the close button and out-of-frame taps; it re-enables factory object
    /// taps before closing the overlay.
    /// </summary>
    private IEnumerator closeFlg()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        yield return new WaitForEndOfFrame();

        FactoryObjectBase.objectTapEnable = true;
        UIManager.CloseOverlay("Overlay");
        yield break;

    }

    bool canOutOfFrameTouch;
    /// <summary>
    /// Ignored until endTween has run, so taps outside the frame during the opening tween do not
    /// close the popup.
    /// </summary>
    public void OnTapedOutOfFrame()
    {
        if (!canOutOfFrameTouch)
            return;
        OnClickedCloseButton();
    }


    [System.Serializable]
    class BaseBoard
    {
        [SerializeField]
        public GameObject animationBoard;

        [SerializeField]
        UILabel nameLabel;
        [SerializeField]
        UILabel levelLabel;
        [SerializeField]
        UILabel nextLevelLabel;

        [SerializeField]
        UILabel needTimeLabel;
        [SerializeField]
        UILabel needCoinLabel;
        [SerializeField]
        UILabel myCoinLabel;
        [SerializeField]
        UILabel subCoinLabel;

        [SerializeField]
        GameObject canPaymentCostObj;

        [SerializeField]
        GameObject notPaymentCostObj;

        /// <summary>
        /// The next-level label is always level + 1, even at the cap.
        /// </summary>
        public void setName(string name, int level)
        {
            nameLabel.text = name.ToString();
            levelLabel.text = level.ToString();
            nextLevelLabel.text = (level + 1).ToString();
        }

        public void setCost(int myCoin, int needCoin, int time)
        {
            // Equal amounts count as affordable: 500 coins against a cost of 500 shows the can-pay
            // object and a remainder of 0. With 300 coins against 500, the remainder label shows
            // -200.
            if (myCoin >= needCoin)
            {
                canPaymentCostObj.SetActive(true);
                notPaymentCostObj.SetActive(false);
            }
            else
            {
                canPaymentCostObj.SetActive(false);
                notPaymentCostObj.SetActive(true);
            }

            needCoinLabel.text = needCoin.ToString();
            myCoinLabel.text = myCoin.ToString();
            subCoinLabel.text = (myCoin - needCoin).ToString();

            // Splits seconds into hours, minutes and seconds: 3725 gives 5 s and 62 min, then 1 h,
            // and the minutes become 2, so the label reads 01:02:05. Hours are not wrapped at 24.
            int resultTimeSec = time % 60;
            int resultTimeMin = time / 60;
            int resultTimehour = resultTimeMin / 60;
            resultTimeMin %= 60;

            string hour = string.Empty + resultTimehour.ToString("00");
            string min = resultTimeMin.ToString("00");
            string sec = resultTimeSec.ToString("00");

            string resultStr = hour + ":" + min + ":" + sec;
            needTimeLabel.text = resultStr;
        }

    }

    [System.Serializable]
    class FactoryBoard
    {
        [SerializeField]
        public GameObject parentBoard;
        [SerializeField]
        public UILabel mainTextLabel;

        public void setEnable(bool flg)
        {
            parentBoard.SetActive(flg);
        }

        public void setData(int level)
        {
            int levelChange = Mathf.Min(level + 1, 10);
            MstAtelier mstLevel = ModelManager.MasterDataModel.GetMstAtelier(level);
            MstAtelier changedLevel = ModelManager.MasterDataModel.GetMstAtelier(levelChange);
            string tag = string.Empty;

            // Compares machine counts between the current and next level rows, and each kind whose
            // count rises adds its name on a new line. For example, if only generators_number goes
            // from 2 to 3, the label is that third name followed by the added-notice line.
            int chack = changedLevel.aether_generators_number - mstLevel.aether_generators_number;
            if (chack > 0)
            {
                if (tag.Length != 0)
                    tag += "\n";
                tag += "リーンメーカー";
            }

            chack = changedLevel.dark_aether_generators_number - mstLevel.dark_aether_generators_number;
            if (chack > 0)
            {
                if (tag.Length != 0)
                    tag += "\n";
                tag += "ハイリーンメーカー";
            }

            chack = changedLevel.generators_number - mstLevel.generators_number;
            if (chack > 0)
            {
                if (tag.Length != 0)
                    tag += "\n";
                tag += "テーラーマシン";
            }

            // With no new machines, which is always the case at level 10 because both rows are the
            // same, the generic atelier level-up text is shown.
            if (!string.IsNullOrEmpty(tag))
            {
                mainTextLabel.text = tag + "\nが追加されます";
                return;
            }

            mainTextLabel.text = tag + "工房のレベルが上がります";
        }
    }

    [System.Serializable]
    class MachineBoard
    {
        [SerializeField]
        public GameObject parentBoard;

        [SerializeField]
        public UILabel tagLabel;
        [SerializeField]
        public UILabel nowValueLabel;
        [SerializeField]
        public UISprite nowValueSlider;
        [SerializeField]
        public UISprite nextValueSlider;

        /// <summary>
        /// Both fills are scaled by the level-10 value: max 100, next 60 and now 50 give fills of
        /// 0.5 and 0.6 and the label "60(+10)".
        /// </summary>
        public void setSlider(int maxValue, int changedValue, int nowValue)
        {
            nowValueSlider.fillAmount = nowValue / (float)maxValue;
            nextValueSlider.fillAmount = changedValue / (float)maxValue;
            nowValueLabel.text = changedValue.ToString() + "(+" + (changedValue - nowValue).ToString() + ")";
        }


        public void setTag(string str)
        {
            tagLabel.text = str;
        }

        public void setEnable(bool flg)
        {
            parentBoard.SetActive(flg);
        }
    }
}
