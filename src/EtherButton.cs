/*
 * Holds the collect icon's tap callback and sprite. The owning machine registers a callback
 * through setPushCallBack, and OnTapIcon invokes it if one is set.
 */
using UnityEngine;
using System;

public class EtherButton : MonoBehaviour
{
    // Use this for initialization
    Action pushCallBack;

    [SerializeField] UISprite sprite;
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public void setPushCallBack(Action callBack) {
        pushCallBack = callBack;
    }


    /// <summary>
    /// タップした
    /// </summary>
    public void OnTapIcon() {
        if(pushCallBack != null) {
            pushCallBack();
        }
    }

    /// <summary>
    /// EtherMachine gets one sprite name and every other type gets the other.
    /// </summary>
    public void setEtherIcon(MachineType type) {
        if(type == MachineType.EtherMachine) {
            sprite.spriteName = "work_icon_rin";
        }else {
            sprite.spriteName = "work_icon_highrin";
        }
    }


}
