/*
 * Keeps the HUD character face sprite docked at the bottom corner opposite the player's handedness
 * and shakes it briefly when damage is reported. Start records the position, places the face,
 * remembers the handedness and raises Initialized one frame later. Update re-parents whenever
 * Config.handedness changes, then counts down the damage timer, restoring the default face when it
 * runs out, and the shake timer, which jitters the position until it ends.
 */
using UnityEngine;
using System.Collections;

public class CharaFaceController : SingletonBehaviourBase<CharaFaceController>
{
    /// <summary>
    /// Local offsets from the chosen anchor: +140 in x under the left anchor when right-handed,
    /// -140 under the right anchor when left-handed.
    /// </summary>
    private Vector3 POSITION_RIGHT_HAND = new Vector3(140f, 0f, 0f);
    private Vector3 POSITION_LEFT_HAND = new Vector3(-140f, 0f, 0f);
	private const float DAMAGED_TIME = 1f;		// だめーじ顔の時間
	private const float VIBRATION_TIME = 0.3f;	// 振動時間

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	public bool Initialized { get; private set; }

	/// <summary>
	/// 右下アンカー
	/// </summary>
	[SerializeField]
	private Transform BottomRightAnchorTransform = null;

    /// <summary>
    /// 左下アンカー
    /// </summary>
    [SerializeField]
    private Transform BottomLeftAnchorTransform = null;

	/// <summary>
	/// キャラ顔スプライト
	/// </summary>
	[SerializeField]
	private UISprite CharaSprite = null;

	/// <summary>
	/// 初期情報保存
	/// </summary>
	private Vector3 DefualtPos;

	/// <summary>
	/// だめーじ顔タイマー
	/// </summary>
	private float Timer = 0f;

	/// <summary>
	/// 振動タイマー
	/// </summary>
	private float VibrationTimer = 0f;

	/// <summary>
	/// キャラクタ番号
	/// </summary>
	private int CharaID = 0;

    /// <summary>
    /// 直前の右左手設定
    /// </summary>
    private HandednessType PrevHandednessType;
	
	/// <summary>
	/// デフォルトの顔に変更する
	/// </summary>
	public void SetDefualtFace()
	{
		// Sprite name comes from the stored CharaID; for example, CharaID 3 gives "chara3_256".
		CharaSprite.spriteName = "chara" + CharaID + "_256";
	}

	
	/// <summary>
	/// デフォルトの顔に変更する
	/// </summary>
	public void SetDefualtFace( ActorName _actorName )
	{
		// Storing the id lets the parameterless overload, which runs when the damage timer ends,
		// restore this same character.
		CharaID = ( int )_actorName;
		CharaSprite.spriteName = "chara" + CharaID + "_256";
	}
	
	/// <summary>
	/// だめーじ
	/// </summary>
	public void SetDamagedFace()
	{
		// ダメージ表示中でなかったら設定する
		if(Timer <= 0f)
		{
			// Both timers start only when Timer is not already running, so repeated hits inside
			// the 1-second window neither extend it nor restart the 0.3-second shake.
			Timer = DAMAGED_TIME;
			VibrationTimer = VIBRATION_TIME;
		}
    }

    // 右左手設定が変更された時
    private void SwitchPosition()
    {
        // 右手用
        if (Config.handedness == HandednessType.RIGHT)
        {
            // 親を左下にして、位置を右に変える
            MyTransform.parent = BottomLeftAnchorTransform;
            // The offset is local to the new parent, so it must be set after re-parenting.
            MyTransform.localPosition = POSITION_RIGHT_HAND;
        }
        // 左手用
        else
        {
            // 親を右下にして、位置を左に変える
            MyTransform.parent = BottomRightAnchorTransform;
            MyTransform.localPosition = POSITION_LEFT_HAND; 
        }
    }

	private IEnumerator Start()
	{
		// Character 1 is shown until SetDefualtFace(ActorName) supplies another id.
		CharaID = 1;
		
		// 初期位置記録
		DefualtPos = MyTransform.localPosition;

        // 初期座標を変更
        SwitchPosition();

        // 切り替わったことを記録
        PrevHandednessType = Config.handedness;

		yield return null;
		
		// 初期化終了
		Initialized = true;
	}

	private void Update()
	{
        // 右左手設定が変わっていたら変更する
        if (Config.handedness != PrevHandednessType)
        {
            SwitchPosition();
            // Remembering the new setting makes the switch run once per change, not every frame.
            PrevHandednessType = Config.handedness;
        }

		// 減算
		if(Timer > 0f)
		{
			// This timer counts down even while Pauser.IsPause is set, unlike the shake below.
			Timer -= Time.deltaTime;

			if(Timer <= 0f)
			{
				SetDefualtFace();
			}
		}

		// 減算
		if(VibrationTimer > 0 && Pauser.IsPause == false)
		{
			// The shake only advances when not paused, so a paused shake holds its last jittered
			// position.
			VibrationTimer -= Time.deltaTime;
            
			if(VibrationTimer <= 0f)
			{
                // When the shake ends, the face snaps back to the exact offset for the current
                // handedness.
                if (Config.handedness == HandednessType.RIGHT)
                {
				    MyTransform.localPosition = POSITION_RIGHT_HAND;
                }
                else
                {
                    MyTransform.localPosition = POSITION_LEFT_HAND;
                }
			}
			else
			{
                if (Config.handedness == HandednessType.RIGHT)
                {
				    // Each frame adds up to ±10 in x and y, so (140,0) can land anywhere from
				    // (130,-10) to (150,10).
				    MyTransform.localPosition = POSITION_RIGHT_HAND + new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), 0f);
                }
                else
                {
                    MyTransform.localPosition = POSITION_LEFT_HAND + new Vector3(Random.Range(-10f, 10f), Random.Range(-10f, 10f), 0f);
                }
			}
		}
	}
}
