/*
 * Shows an actor's HP by scaling a child sprite along X; each frame Update retries Initialize
 * until the sprite is found, then rescales it.
 */
using UnityEngine;

/// <summary>
/// HPメーターコントローラー.
/// </summary>
public class MeterController : MonoBehaviour
{
    /// <summary>プレイヤーか判定.</summary>
    public bool isPlayer;
    /// <summary>自身のアクター.</summary>
    public ZALNETOR_Actor actor;
    /// <summary>初期化済か判定.</summary>
    private bool isInitialized;

    private UISprite hpMeter;

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Initialize()
    {
        // A missing "Meter" child or UISprite leaves the flag false, so the next frame searches
        // again.
        if (isInitialized)
        {
            return;
        }

        if (hpMeter == null)
        {
            Transform meterTransform = transform.FindChild("Meter");
            if (meterTransform == null)
            {
                return;
            }

            hpMeter = meterTransform.gameObject.GetComponent<UISprite>();
            if (hpMeter == null)
            {
                return;
            }
        }

        isInitialized = true;
    }

    private void Update()
    {
        Initialize();

        if (actor != null
            && hpMeter != null)
        {
            // Meterのスケールを変更
            float hp = actor.Status.HP;
            float maxHp = actor.Status.MaxHP;
            // Both values are floats here, so HP 30 of MaxHP 120 gives an X scale of 0.25.
            hpMeter.cachedTransform.localScale = new Vector3(hp / maxHp, 1f, 1f);
        }
    }
}
