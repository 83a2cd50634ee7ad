/*
 * Draws the player's HP as two stacked fill sprites: the HP bar jumps to the new value while a
 * damage bar slides down to it over one second. Start waits a frame, places the bar by handedness
 * and sets Initialized. Update then repositions the bar when handedness changes and restarts the
 * UpDateMeter coroutine whenever the player's whole-number HP changes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 自機のHPメーターの管理.
/// </summary>
public class PlayerHpBar : MonoBehaviourBase
{
    #region publiec変数

    /// <summary>右下基準点.</summary>
    [SerializeField]
    private Transform BottomRightAnchorTransform;
    /// <summary>左下基準点.</summary>
    [SerializeField]
    private Transform BottomLeftAnchorTransform;
    /// <summary>HPバー.</summary>
    [SerializeField]
    private UISprite HpSprite;
    /// <summary>ダメージバー.</summary>
    [SerializeField]
    private UISprite DamageSprite;

    #endregion

    #region private変数

    /// <summary>右手基準の時の座標.</summary>
    private readonly Vector3 POSITION_RIGHT_HAND = new Vector3(50, 115, 0);
    /// <summary>左手率の時の座標.</summary>
    private readonly Vector3 POSITION_LEFT_HAND = new Vector3(-270, 115, 0);

    /// <summary>直前の利き手.</summary>
    private HandednessType PrevHandednessType;
    /// <summary>直前のHP.</summary>
    private int prevHP;
    /// <summary>HPﾊﾞｰ更新中判定.</summary>
    private bool IsUpDating;
    /// <summary>初期化済判定.</summary>
    private bool _Initialized;
    #endregion

    #region プロパティ

    /// <summary>初期化済判定.</summary>
    public bool Initialized
    {
        get
        {
            return _Initialized;
        }
        private set
        {
            _Initialized = value;
        }
    }

    #endregion

    /// <summary>
    /// HpMeter更新.
    /// </summary>
    private IEnumerator UpDateMeter()
    {
        if (HpSprite == null)
        {
            yield break;
        }

        // 更新開始.
        IsUpDating = true;

        if (GameManager.PlayerActor == null)
        {
            // HPバー等更新.
            HpSprite.fillAmount = 0;
            DamageSprite.fillAmount = 0;
        }
        else
        {
            // The slide starts from the damage bar's current fill, so an interrupted slide
            // continues from where it stopped rather than from the old HP.
            float from = DamageSprite.fillAmount;
            HpSprite.fillAmount = GameManager.PlayerActor.Status.HP / GameManager.PlayerActor.Status.MaxHP;
            float to = HpSprite.fillAmount;

            if (to < from)
            {
                float timer = 0;
                // Unscaled time keeps the slide moving while Time.timeScale is 0. For example,
                // sliding from 0.8 to 0.5, after 0.25 seconds the damage bar shows 0.725.
                while (timer < 1)
                {
                    timer += Time.unscaledDeltaTime;
                    DamageSprite.fillAmount = Mathf.Lerp(from, to, timer);
                    yield return null;
                }
            }
            else
            {
                // When HP stays the same or rises there is no slide: the damage bar snaps to the
                // HP bar.
                DamageSprite.fillAmount = HpSprite.fillAmount;
            }
        }
        // 更新終了.
        IsUpDating = false;
    }

    /// <summary>
    /// 位置の変更.
    /// </summary>
    private void SwitchPosition()
    {
        if (Config.handedness == HandednessType.RIGHT)
        {
            MyTransform.parent = BottomLeftAnchorTransform;
            MyTransform.localPosition = POSITION_RIGHT_HAND;
        }
        else
        {
            MyTransform.parent = BottomRightAnchorTransform;
            MyTransform.localPosition = POSITION_LEFT_HAND;
        }
    }

    /// <summary>
    /// 開始処理.
    /// </summary>
    private IEnumerator Start()
    {
        prevHP = 0;
        IsUpDating = false;

        // Positioning happens a frame after Start begins, and Update does nothing until then.
        yield return null;

        SwitchPosition();
        Initialized = true;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (!Initialized)
        {
            return;
        }
        
        // オプション設定で利き手が変わっていたら変更.
        if (Config.handedness != PrevHandednessType)
        {
            SwitchPosition();
            PrevHandednessType = Config.handedness;
        }

        if (GameManager.PlayerActor == null)
        {
            return;
        }

        // 変化時ゲージ更新.
        if (prevHP != (int)GameManager.PlayerActor.Status.HP)
        {
            if (IsUpDating)
            {
                // The coroutine is stopped and started by name, which StopCoroutine(string) needs
                // in order to find it; restarting resumes the slide from the damage bar's current
                // fill.
                StopCoroutine("UpDateMeter");
            }
            // HP is compared as an int, so changes smaller than one point do not restart the
            // meter.
            prevHP = (int)GameManager.PlayerActor.Status.HP;
            StartCoroutine("UpDateMeter");
        }
    }
}
