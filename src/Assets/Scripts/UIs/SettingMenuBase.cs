/*
 * Drives a dialog for the charges lock in three layouts chosen by InitializeMenu: an age check
 * from a birth year and month, registering a numeric password, and releasing the lock with that
 * password. The stored layout type decides what OnClickButton does. Passing the age check loads
 * another instance of this menu as an overlay, and its callback DateInputFunction picks the
 * release or register layout from Config.isChargesLock. A successful register or release loads
 * SettingMenuCompleteBase, which SettingCompleteFunction sets up the same way. The results live in
 * Config.chargesLockPassword and Config.isChargesLock.
 */
using UnityEngine;
using System;
using System.Collections;

public class SettingMenuBase : UIBase
{
    public enum SettingUIType
    {
        Certification,          //認証画面
        Regist,                 //登録画面
        RegistRelease,          //登録解除画面
    };

    [SerializeField] private UILabel _TitleLabel;
    [SerializeField] private UILabel _Message;
    [SerializeField] private GameObject _InputDate;
    [SerializeField] private GameObject _InputPassword;
    [SerializeField] private UILabel _ButtonLabel;
    [SerializeField] private UILabel _PasswordLabel;
    [SerializeField] private UILabel _YearLabel;
    [SerializeField] private UILabel _MonthLabel;

    [SerializeField] private UIInput _YearInput;
    [SerializeField] private UIInput _MonthInput;

    /// <summary>
    /// Set only by InitializeMenu; until that call it holds Certification, the first member of the
    /// enum.
    /// </summary>
    SettingMenuBase.SettingUIType _UIType;

    /// <summary>
    /// The entered birth year and month. They start at 1900 and 1, and the submit handlers and a
    /// failed age check reset them to these values.
    /// </summary>
    int year = 1900;
    int month = 1;

    // Use this for initialization
    public override IEnumerator OnOpenUI()
    {
        // Initialized is set before the base coroutine is returned, not after it runs.
        this.GetComponent<UIPanel>().depth = 92;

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

    public void InitializeMenu(SettingUIType setUIType)
    {
        _UIType = setUIType;
        switch (_UIType)
        {
            case SettingUIType.Certification:
                _InputDate.SetActive(true);
                _TitleLabel.text = "あんしんロック設定について";
                _Message.text = "保護者の方の生年月を\n入力してください";
                _ButtonLabel.text = "認証";
                // Shows the current fields, which are 1900 and 1 on a new instance.
                _YearLabel.text = year.ToString();
                _MonthLabel.text = month.ToString();
                break;
            case SettingUIType.Regist:
                _TitleLabel.text = "あんしんロック設定";
                _InputPassword.SetActive(true);
                _Message.text = "この設定をおこなうことで、\nお子様の誤動作による課金を防げます";
                _ButtonLabel.text = "登録";
                break;
            case SettingUIType.RegistRelease:
                _TitleLabel.text = "あんしんロック解除";
                _InputPassword.SetActive(true);
                _Message.text = "あんしんロック設定を解除します";
                _ButtonLabel.text = "解除";
                break;
        }
    }

    public void OnClickButton()
    {
        switch (_UIType)
        {
            case SettingUIType.Certification:
                //年齢のチェックを行う
                DateTime nowDate = DateTime.Now;
                // Counts whole years and uses only the month. A birth year 20 years before the
                // current one gives 20, or 19 if the birth month is later than the current month.
                // The day is ignored.
                int age = nowDate.Year - year;
                
                if (nowDate.Month < month)
                {
                    age -= 1;
                }

                Debug.Log(age);

                // An age of 20 or more passes; in either lock state another SettingMenuBase is
                // loaded, and its callback picks the layout from the lock flag.
                if (age >= 20)
                {
                    
                    //lockが付いているかどうかの判定を行う
                    if (Config.isChargesLock)
                    {
                        UIManager.LoadOverlay("SettingMenuBase", "Overlay", DateInputFunction);
                    }
                    else
                    {
                        UIManager.LoadOverlay("SettingMenuBase", "Overlay", DateInputFunction);
                    }
                }                    
                else                                //未成年なら
                {
                    Debug.Log("未成年です");
                    // An underage result puts both the fields and the input boxes back to 1900 and
                    // 1.
                    year = 1900;
                    _YearInput.value = "1900";
                    month = 1;
                    _MonthInput.value = "1";
                }
                break;
            case SettingUIType.Regist:
                // The label text only decides whether to try; the number itself is read from the
                // UIInput component on the password object.
                if (_PasswordLabel.text.Length > 0)
                {
                    int passCode;
                    // int.TryParse rejects non-numeric text and values outside the int range, such
                    // as eleven nines, and the box is then emptied.
                    if (int.TryParse(_InputPassword.GetComponent<UIInput>().value, out passCode))
                    {
                        // 変換成功
                        if (passCode > 0)
                        {
                            // Zero and negative numbers go to the else branch, so this path stores
                            // only positive passwords.
                            Config.chargesLockPassword = passCode;
                            Config.isChargesLock = true;

                            // The completion overlay's callback reads isChargesLock, so the flag
                            // has to be set before this load.
                            UIManager.LoadOverlay("SettingMenuCompleteBase", "Overlay", SettingCompleteFunction);

                            Debug.Log("パスワードを入力しました");
                        }
                        else
                        {
                            Debug.Log("無効な値が含まれています");
                            _InputPassword.GetComponent<UIInput>().value = string.Empty;
                        }
                        
                    }
                    else
                    {
                        // 変換失敗
                        Debug.Log("無効な値が含まれています");
                        _InputPassword.GetComponent<UIInput>().value = string.Empty;
                    }
                }
                break;
            case SettingUIType.RegistRelease:
                if (_PasswordLabel.text.Length > 0)
                {
                    int passCode;
                    if (int.TryParse(_InputPassword.GetComponent<UIInput>().value, out passCode))
                    {
                        // 変換成功
                        if (Config.chargesLockPassword == passCode)
                        {
                            // Release needs the parsed number to equal the stored password. Only
                            // the flag is cleared; the stored password stays in Config.
                            Config.isChargesLock = false;

                            UIManager.LoadOverlay("SettingMenuCompleteBase", "Overlay", SettingCompleteFunction);

                            Debug.Log("パスワードを解除しました");
                        }
                        else
                        {
                            Debug.Log("パスワードが違います");
                            _InputPassword.GetComponent<UIInput>().value = string.Empty;
                        }
                    }
                    else
                    {
                        // 変換失敗
                        Debug.Log("無効な値が含まれています");
                        _InputPassword.GetComponent<UIInput>().value = string.Empty;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Callback for the completion overlay: when the lock is now on it shows the saved message,
    /// otherwise the released message.
    /// </summary>
    public void SettingCompleteFunction(GameObject menu)
    {
        if (Config.isChargesLock)
        {
            menu.GetComponent<SettingMenuCompleteBase>().InitializeMenu(SettingUIType.Regist);
        }
        else
        {
            menu.GetComponent<SettingMenuCompleteBase>().InitializeMenu(SettingUIType.RegistRelease);
        }
    }

    /// <summary>
    /// Callback for the overlay loaded after the age check; a null menu is ignored. A locked state
    /// opens the release layout, an unlocked one the register layout.
    /// </summary>
    public void DateInputFunction(GameObject menu)
    {
        if (menu != null)
        {
            if (Config.isChargesLock)
            {
                menu.GetComponent<SettingMenuBase>().InitializeMenu(SettingUIType.RegistRelease);
            }
            else
            {
                menu.GetComponent<SettingMenuBase>().InitializeMenu(SettingUIType.Regist);
            }
        }
    }
    
    public void OnClickCancelButton()
    {
        UIManager.CloseOverlay("Overlay");
    }

    public void OnSubmitYear()
    {
        // Any integer text is accepted as the year. TryParse writes year directly, so a failed
        // parse leaves it at 0 until the else branch sets year and the input back to 1900.
        if (int.TryParse(_YearLabel.text, out year))
        {
            year = int.Parse(this._YearLabel.text);

        }
        else
        {
            this.year = 1900;
            this._YearInput.value = "1900";
            return;
        }
    }
    public void OnSubmitMonth()
    {

        if (int.TryParse(_MonthLabel.text, out month))
        {
            // Values above 12 are clamped to 12 in both the field and the input, so 15 becomes 12.
            // Smaller values, including 0 or negative numbers, are kept as parsed, and text that
            // does not parse resets to 1.
            if (this.month > 12)
            {
                this.month = 12;
                this._MonthInput.value = "12";
            }
            else
            {
                month = int.Parse(this._MonthLabel.text);
            }
        }
        else
        {
            this.month = 1;
            this._MonthInput.value = "1";
            return;
        }
    }

}
