/*
 * Animates a combo background sprite in response to the combo count passed to Play. Reaching 10
 * combos slides it from a side offset to the centre, and dropping below 10 snaps it back out. Each
 * Play call then pulses its scale and, from 30 combos, jitters its position for Duration seconds,
 * more strongly at higher tiers. Update mirrors the sprite and repositions it when the handedness
 * setting changes, and timing uses unscaled time so it keeps playing when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class IngameComboBgAnimator : MonoBehaviourBase {
    ////////////////////////////////////////////////////////////////////////////////
    [SerializeField]
    private float Duration;

    [SerializeField]
    private int FirstFadeNum;       // 1回目の振動回数

    [SerializeField]
    private int SecondFadeNum;      // 2回目の振動回数

    [SerializeField]
    private int ThirdFadeNum;       // 3回目の振動回数

    [SerializeField]
    private int FirstVibeRange;     // 1回目の振幅

    [SerializeField]
    private int SecondVibeRange;    // 2回目の振幅

    [SerializeField]
    private int ThirdVibeRange;     // 3回目の振幅

    private HandednessType PrevHandednessType; 
    private bool Initialized;
    private const float FADE_IN_DURATION = 0.1f;
    private bool FinishedFade;
    private bool is_more_ten;

    private bool _IsPlaying;
    public bool IsPlaying
    {
        get { return this._IsPlaying; }
        private set { this._IsPlaying = value; }
    }

    ////////////////////////////////////////////////////////////////////////////////
    #region Private Method
    /// <summary>
    /// ノーツの位置を右手・左手で入れ替える処理
    /// </summary>
    private void SwitchPosition()
    {
        // The side offset depends on the hand; while the combo is at 10 or more the background is
        // centred instead.
        if (Config.handedness == HandednessType.RIGHT)
        {
            this.MyTransform.localPosition = new Vector3(-512f, 0f, 0f);
        }
        else if(Config.handedness == HandednessType.LEFT)
        {
            this.MyTransform.localPosition = new Vector3(512f, 0f, 0f);
        }

        if (Config.handedness == HandednessType.RIGHT && is_more_ten)
        {
            this.MyTransform.localPosition = Vector3.zero;
        }
        else if(Config.handedness == HandednessType.LEFT && is_more_ten)
        {
            this.MyTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// フェードイン用の値を返す
    /// </summary>
    /// <value>The fade position.</value>
    private Vector3 FadePosition { get { return new Vector3(Config.handedness == HandednessType.RIGHT ? -512f : 512f, 0f, 0f); } }
    #endregion

    #region Method
    private UISprite sprite;
    public void Play( int _combo )
    {
        // パターン
        // 振動 -> フェードイン -> 振動
        // フェードイン -> 振動
        // 振動
        // 無し

        if ( this.IsPlaying ) {
            // A new Play interrupts the running pulse, so only the latest combo's animation runs.
            this.StopCoroutine("PlayAnimation");
        }

        // FinishedFade records that the slide-in has happened, so it plays once per run of 10 or
        // more combos.
        if ( this.FinishedFade ) {
            if ( _combo < 10 )
            {
                this.is_more_ten = false;
                this.FinishedFade = false;
                // Snapping back to the side offset takes the background out of the centre until
                // the combo reaches 10 again.
                this.MyTransform.localPosition = this.FadePosition;
            }
        } else if ( _combo >= 10 )
        {
            this.StartCoroutine( "PlayFade" );
            this.FinishedFade = true;
            this.is_more_ten = true;
        }

        this.StartCoroutine( "PlayAnimation", _combo );
    }

    public IEnumerator PlayAnimation( int _combo ) {
        this.IsPlaying = true;

        float timer     = 0f;
        float scaleSize = 0;

        // 座標の最大値最小値の変数
        float minPos = 0;
        float maxPos = 0;

        int animNum = 1;
        // Below 30 combos scaleSize stays 0 and nothing jitters, so the loop just waits out
        // Duration.
        if ( 30 <= _combo && _combo < 50 ) {
            // FADE_IN_DURATION doubles here as the 0.1 scale amplitude of the lowest tier.
            scaleSize   = FADE_IN_DURATION;
            animNum     = this.FirstFadeNum;
            minPos      = this.FirstVibeRange * -1;
            maxPos      = this.FirstVibeRange;
        } else if ( 50 <= _combo && _combo < 100 ) {
            scaleSize   = 0.25f;
            animNum     = this.SecondFadeNum;
            minPos      = this.SecondVibeRange * -1;
            maxPos      = this.SecondVibeRange;
        } else if ( 100 <= _combo ) {
            scaleSize   = 0.5f;
            animNum     = this.ThirdFadeNum;
            minPos      = this.ThirdVibeRange * -1;
            maxPos      = this.ThirdVibeRange;
        }

        // ここからサイズ変更処理と座標変更処理
        while ( timer < this.Duration ) {
            // Scale is 1 + scaleSize·sin(180°·timer·animNum/Duration), giving animNum half-waves:
            // with Duration 1, animNum 2 and scaleSize 0.25, scale is 1.25 at 0.25s, 1 at 0.5s and
            // 0.75 at 0.75s. With a positive Duration and animNum 0, the divisor is infinite and
            // scale stays 1.
            this.MyTransform.localScale = new Vector3( 1f + ( scaleSize * Mathf.Sin( 180f * timer / ( this.Duration / animNum ) * Mathf.Deg2Rad ) ),
                1f + ( scaleSize * Mathf.Sin( 180f * timer / ( this.Duration / animNum ) * Mathf.Deg2Rad ) ),
                1f );

            if (_combo >= 30)
            {
                // A fresh random offset around the centre is drawn each frame, overriding any
                // slide-in position.
                this.MyTransform.localPosition = new Vector3( Random.Range( minPos, maxPos ), Random.Range( minPos, maxPos ), 0f );
            }

            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        this.MyTransform.localScale    = new Vector3( 1f, 1f, 1f );

        if (_combo >= 30 )
        {
            this.MyTransform.localPosition = Vector3.zero;
        }

        this.IsPlaying                 = false;

        yield break;
    }

    public IEnumerator PlayFade() {
        float timer = 0f;
        while ( timer < FADE_IN_DURATION ) {
            // Over 0.1s the position moves from the side offset to the centre, then is set exactly
            // to the centre, since the last frame rarely lands on a ratio of 1.
            this.MyTransform.localPosition = Vector3.Slerp( this.FadePosition, Vector3.zero, timer / FADE_IN_DURATION );
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        this.MyTransform.localPosition = Vector3.zero;
        yield break;
    }
    #endregion

    #region MonoBehaviour
    private IEnumerator Start() {
        yield return null;
        // The background starts at the side offset, away from the centre, before any combo
        // arrives.
        this.MyTransform.localPosition = this.FadePosition;
        this.Initialized               = true;
        yield break;
    }

    private void Update()
    {
        if ( !this.Initialized )
        {
            return;
        }
        if ( sprite == null ) {
            sprite = this.GetComponent<UISprite>();
        }
        if ( sprite != null ) {
            // Right-handed layouts show the sprite as authored; any other setting mirrors it
            // horizontally, reapplied every frame.
            sprite.flip = ( Config.handedness == HandednessType.RIGHT ) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
        }
        // PrevHandednessType starts at the enum's default, so the first Update repositions
        // whenever the setting differs from that.
        if ( Config.handedness != PrevHandednessType )
        {
            this.SwitchPosition();
            PrevHandednessType = Config.handedness;
        }
    }
    #endregion
}
