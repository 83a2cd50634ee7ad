/*
 * Confirmation dialog shown after the charges lock is registered or released. SettingMenuBase
 * calls InitializeMenu with Regist or RegistRelease to pick the message, and any other type leaves
 * the message unchanged. Its button destroys the overlay rather than closing it.
 */
using UnityEngine;
using System.Collections;

public class SettingMenuCompleteBase : UIBase
{
    [SerializeField] private UILabel _Message;

    // Use this for initialization
    public override IEnumerator OnOpenUI()
    {
        // Marks the menu initialized before handing back the base coroutine.
        this.Initialized = true;
        return base.OnOpenUI();
    }

    // Use this for initialization
    protected override void Awake()
    {
        
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        
    }
    
    public void InitializeMenu(SettingMenuBase.SettingUIType setUIType)
    {
        switch (setUIType)
        {
            case SettingMenuBase.SettingUIType.Regist:
                _Message.text = "あんしんロック設定を保存しました\n※登録したパスワードは\n忘れないようにしてください";
                break;
            case SettingMenuBase.SettingUIType.RegistRelease:
                _Message.text = "あんしんロック設定を解除しました\n※ロック機能の設定は\nいつでも行えます";
                break;
        }
    }

    public void OnClickCancelButton()
    {
        UIManager.DestroyOverlay("Overlay");
    }
}
