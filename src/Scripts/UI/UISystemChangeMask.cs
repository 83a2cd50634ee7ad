/*
 * Animates a full-screen mask sprite by scaling it between 20 and 1 while scene changes run.
 * MaskOnStart or MaskOffStart sets the static mode and start scale and shows the sprite.
 * FixedUpdate then steps the scale each physics tick until it passes the end value, and at that
 * point it clamps the scale, resets the mode to None and hides the sprite. All state is static, so
 * the entry points work without an instance.
 */
using UnityEngine;

/// <summary>
/// システムシーン切り替え用マスク
/// </summary>
public class UISystemChangeMask : MonoBehaviourBase
{
	/// <summary>
	/// Filled by Start from the child named spriteRoot; before that, SetScale and SetEnable do
	/// nothing.
	/// </summary>
	private static UISprite maskSprite = null;

	/// <summary>
	/// フェードが終了したかどうか？
	/// </summary>
	public static bool IsFadeEnd { get { return maskMode == MaskMode.None; } }

	private enum MaskMode
	{
		None,
		FadeOut,
		FadeIn
	}
	
	private const float MaskOnStartScale  = 20;
	private const float MaskOnEndScale	  = 1;
	private const float MaskOffStartScale = 1;
	private const float MaskOffEndScale	  = 20;
	private const float FadeSpeed		  = 50;

	/// <summary>
	/// Shared by all instances; FixedUpdate changes scale only while this is FadeOut or FadeIn.
	/// </summary>
	private static MaskMode maskMode;
	private static float timer;
	private static float scale;
	
	
	void Start()
	{
		maskSprite = transform.FindChild("spriteRoot").gameObject.GetComponent<UISprite>();
	}
	
	void FixedUpdate()
	{
		switch(maskMode)
		{
			case MaskMode.FadeOut:
				scale -= Time.fixedDeltaTime * FadeSpeed;
				// With a 0.02 s fixed step, scale drops 1 per tick: 20, 19, … 1, 0. At 0 it is
				// clamped to 1, after 20 ticks.
				if(scale < MaskOnEndScale)
				{
					scale = 1;
					maskMode = MaskMode.None;
					SetEnable(false);
				}
				SetScale();
				break;
			
			case MaskMode.FadeIn:
				scale += Time.fixedDeltaTime * FadeSpeed;
				if(scale > MaskOffEndScale)
				{
					// Clamped to the end scale so the final SetScale does not overshoot.
					scale = 20;
					maskMode = MaskMode.None;
					SetEnable(false);
				}
				SetScale();
				break;
		}
	}

	/// <summary>
	/// マスクのスケールを全画面化
	/// </summary>
	private static void SetScale()
	{
		if(maskSprite != null)
		{
			maskSprite.cachedTransform.localScale = new Vector3(scale, scale, scale);
		}
	}

	/// <summary>
	/// マスクのオンオフ切り替え
	/// </summary>
	private static void SetEnable(bool flag)
	{
		if(maskSprite != null)
		{
			maskSprite.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// マスクオンを開始
	/// </summary>
	public static void MaskOnStart()
	{
		// Resetting scale here restarts any fade already running.
		maskMode = MaskMode.FadeOut;
		scale    = MaskOnStartScale; 
		SetScale();
		SetEnable(true);
	}
	
	/// <summary>
	/// マスクオフを開始
	/// </summary>
	public static void MaskOffStart()
	{
		maskMode = MaskMode.FadeIn;
		scale    = MaskOffStartScale;
		SetScale();
		SetEnable(true);
	}
}
