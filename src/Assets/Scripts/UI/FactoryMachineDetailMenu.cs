/*
 * Shows a detail popup for one factory machine, with its name, a text and, for the ether machines
 * and tanks, level plus stock or capacity figures. setData hides both info panels, picks the panel
 * for the machine kind and fills it. Update then calls updateInfo on that panel every frame, so
 * generator stock stays current. Opening turns off the shared FactoryObjectBase.objectTapEnable
 * flag and closing turns it back on; out-of-frame taps close the popup only after endTween has
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FactoryMachineDetailMenu : UIBase
{
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        Initialized = true;

        yield break;
    }

    [SerializeField]
    GameObject parentObj;
    [SerializeField]
    UILabel nameLabel;

    [SerializeField]
    MachineInfo mInfo;
    [SerializeField]
    EtherInfo etherInfo;

    /// <summary>
    /// Null until setData runs, which keeps Update idle before then.
    /// </summary>
    MachineInfo selectInfo;

    public override void endTween()
    {
        canOutOfFrameTouch = true;
    }

    protected override void Start()
    {
        base.Start();

        FactoryObjectBase.objectTapEnable = false;
    }

    protected override void Update()
    {
        if (selectInfo == null)
            return;
        selectInfo.updateInfo();
    }

    //右下の閉じるボタン
    public void OnClickedCloseButton()
    {
        // Started by name; closeFlg plays the cancel sound and defers the overlay close to the end
        // of the frame.
        StartCoroutine("closeFlg");
    }

    private IEnumerator closeFlg()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        yield return new WaitForEndOfFrame();

        FactoryObjectBase.objectTapEnable = true;
        UIManager.CloseOverlay("Overlay");
    }

    public void setData(FactoryMachineBase mBaseData)
    {
        mInfo.setEnable(false);
        etherInfo.setEnable(false);

        // The avatar machine uses the plain MachineInfo panel; the four ether kinds share the
        // EtherInfo panel, whose setData branches on the type again.
        switch (mBaseData.type)
        {
            case MachineType.AvaterMachine:
                selectInfo = mInfo;
                break;
            case MachineType.EtherMachine:
                selectInfo = etherInfo;
                break;
            case MachineType.DarkEtherMachine:
                selectInfo = etherInfo;
                break;
            case MachineType.EtherTank:
                selectInfo = etherInfo;
                break;
            case MachineType.DarkEtherTank:
                selectInfo = etherInfo;
                break;
        }

        nameLabel.text = FactoryManager.getMachineName(mBaseData.type);
        selectInfo.setEnable(true);
        selectInfo.setData(mBaseData);
    }

    bool canOutOfFrameTouch;
    public void OnTapedOutOfFrame()
    {
        if (!canOutOfFrameTouch)
            return;

        OnClickedCloseButton();
    }


    /// <summary>
    /// Base panel: stores the machine data for later refreshes and shows a fixed description; its
    /// updateInfo does nothing.
    /// </summary>
    [System.Serializable]
    class MachineInfo
    {
        [SerializeField]
        GameObject parent;


        [SerializeField]
        protected UILabel infoText;

        public FactoryMachineBase machineData { get; protected set; }

        public virtual void setData(FactoryMachineBase mBaseData)
        {
            machineData = mBaseData;
            infoText.text = "素材とリーンを入れると\n衣装が作れます。";
        }

        public virtual void updateInfo()
        {

        }

        public void setEnable(bool flg)
        {
            parent.SetActive(flg);
        }
    }

    /// <summary>
    /// Ether panel: fills the level, a value/capacity label and a slider, taking the value from a
    /// different source for each kind.
    /// </summary>
    [System.Serializable]
    class EtherInfo : MachineInfo
    {
        [SerializeField]
        UISlider slider;
        [SerializeField]
        UILabel infoTag;
        [SerializeField]
        UILabel argmentLabel;

        [SerializeField]
        UILabel levelLabel;

        public override void setData(FactoryMachineBase mBaseData)
        {
            machineData = mBaseData;
            levelLabel.text = mBaseData.level.ToString();

            switch (mBaseData.type)
            {
                case MachineType.EtherMachine:
                    EtherMachineData eMachineData = (EtherMachineData)mBaseData;
                    // Generators show their current ether stock against limitCapacity; for
                    // example, 30 of 120 gives the label "30 / 120" and a slider value of 0.25.
                    // The float cast avoids integer division, which would give 0.
                    argmentLabel.text = string.Empty + eMachineData.lookEtherNum() + " / " + eMachineData.limitCapacity;
                    slider.value = eMachineData.lookEtherNum() / (float)eMachineData.limitCapacity;
                    infoTag.text = "生産量";

                    infoText.text = "テーラーマシンで衣装を作るために必要なリーンを作る設備です";


                    break;
                case MachineType.DarkEtherMachine:
                    DarkEtherMachineData dMachineData = (DarkEtherMachineData)mBaseData;
                    argmentLabel.text = string.Empty + dMachineData.lookEtherNum() + " / " + dMachineData.limitCapacity;
                    slider.value = dMachineData.lookEtherNum() / (float)dMachineData.limitCapacity;
                    infoTag.text = "生産量";

                    infoText.text = "テーラーマシンで衣装を作るために必要なハイリーンを作る設備です";
                    break;
                case MachineType.EtherTank:
                    EtherTankData eTankData = (EtherTankData)mBaseData;
                    // Tanks show the user's total aether from UserParam, not a value stored on the
                    // tank data, measured against the tank's limitCapacity.
                    argmentLabel.text = string.Empty + ModelManager.UserDataModel.uParam.aether + " / " + eTankData.limitCapacity;
                    slider.value = ModelManager.UserDataModel.uParam.aether / (float)eTankData.limitCapacity;
                    infoTag.text = "収容量";

                    infoText.text = "リーンメーカーで出来上がった\nリーンを保存しておく設備です。";
                    break;
                case MachineType.DarkEtherTank:
                    DarkEtherTankData dTankData = (DarkEtherTankData)mBaseData;
                    argmentLabel.text = string.Empty + ModelManager.UserDataModel.uParam.dark_aether + " / " + dTankData.limitCapacity;
                    slider.value = ModelManager.UserDataModel.uParam.dark_aether / (float)dTankData.limitCapacity;
                    infoTag.text = "収容量";

                    infoText.text = "ハイリーンメーカーで出来上がった\nハイリーンを保存しておく設備です";
                    break;
            }
        }

        /// <summary>
        /// Only the two generator kinds are refreshed each frame, both read through
        /// EtherMachineData; tank figures stay as setData set them.
        /// </summary>
        public override void updateInfo()
        {
            switch (machineData.type)
            {
                case MachineType.EtherMachine:
                case MachineType.DarkEtherMachine:
                    EtherMachineData eMachineData = (EtherMachineData)machineData;
                    argmentLabel.text = string.Empty + eMachineData.lookEtherNum() + " / " + eMachineData.limitCapacity;
                    slider.value = eMachineData.lookEtherNum() / (float)eMachineData.limitCapacity;
                    break;
            }
        }
    }
}
