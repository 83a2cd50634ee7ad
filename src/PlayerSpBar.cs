/*
 * Fills the player's SP bar every frame once Start has run, treating an SP of 100 as full.
 */
using UnityEngine;

/// <summary>
/// 自機のSPメーターの管理.
/// </summary>
public class PlayerSpBar : MonoBehaviour
{
    /// <summary>初期化済判定.</summary>
	private bool Initialized;
    /// <summary>座標.</summary>
    private Transform MyTransform;

    /// <summary>SPバー.</summary>
    [SerializeField]
    private UISprite BarSprite;

    /// <summary>
    /// UPdateMeterの処理
    /// </summary>
    private void UpDateMeter()
    {
        if (GameManager.PlayerActor == null)
        {
            BarSprite.fillAmount = 0;
        }
        else
        {
            // For example, SP 45 gives a fill of 0.45; with no player actor the bar is emptied.
            BarSprite.fillAmount = GameManager.PlayerActor.Status.SP / 100.0f;
        }
    }

    /// <summary>
	/// 開始処理.
	/// </summary>
	private void Start ()
	{
        Initialized = true;
	}
	
	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update ()
	{
		if (!Initialized)
		{
			return;
		}

        UpDateMeter();
	}
}
