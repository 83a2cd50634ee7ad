/*
 * Shows a tank's ether amount as a label and a slider. It registers itself in the factory
 * manager's gauge dictionary under its machine type, so the gauge can be reached from there.
 */
using UnityEngine;
using System.Collections.Generic;

public class EtherGage : MonoBehaviour {



    [SerializeField]
    UILabel etherNum;

    [SerializeField]
    UISprite gageColorSprite;

    [SerializeField]
    UISlider gameSlider;

    MachineType type;

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public void setEtherType(MachineType type) {

        this.type = type;

        var dic = FactoryManager.getSingleton().gageDic;

        // Any earlier gauge of the same type is dropped from the dictionary, so only the latest
        // one registered per type remains.
        if(dic.ContainsKey(type)) {
            dic.Remove(type);
        }

        dic[type] = this;

        if(this.type == MachineType.EtherTank) {
            gageColorSprite.spriteName = "work_watergage_dark";
        }else {
            gageColorSprite.spriteName = "work_watergage_water";
        }

    }


    /// <summary>
    /// Clamps the amount to the maximum before showing it. For example, 150 of 100 shows 100 with a
    /// full slider, and 30 of 120 shows 30 with the slider at 0.25.
    /// </summary>
    public void setLabelData(int nowEther, int maxEther) {
        nowEther = Mathf.Min(nowEther, maxEther);
        etherNum.text = nowEther.ToString ();
		gameSlider.value = (float)nowEther / (float)maxEther;

    }

}
