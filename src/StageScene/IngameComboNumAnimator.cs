/*
 * Pops a combo number into view. Play hands the number to the linked digit view, then a coroutine
 * picks a motion by the number's range and moves it from y 200 to 0 over FadeTime. Afterwards it
 * calls the optional callback with the number and hides the digits. Play and the coroutine share
 * the IsPlaying flag, so only one animation runs at a time. The view controller supplies the digit
 * sprites, their layout and the hiding.
 */
using UnityEngine;
using System.Collections;

public class IngameComboNumAnimator : MonoBehaviourBase
{
    System.Action<int> CallBack;
    [SerializeField]
    IngameComboNumViewController MyNumViewController;
    [SerializeField]
    float FadeTime;

    const float FADE_SPEED = 1000.0f;
    const float POS_Y_START = 200.0f;
    const float POS_Y_END = 0.0f;

    bool Initialized = false;
    bool _IsPlaying;
    public bool IsPlaying
    {
        get { return _IsPlaying; }
        private set { _IsPlaying = value; }
    }

    /// <summary>
    /// Calls made while an animation is running are dropped, not queued, and their callback is
    /// lost.
    /// </summary>
    public void Play(int _val, System.Action<int> _callBack = null)
    {
        if (IsPlaying)
        {
            return;
        }

        CallBack = _callBack;
        StartCoroutine("PlayAnimation", _val);
    }

    /// <summary>
    /// Timing uses unscaled delta time, so the motion keeps running when Time.timeScale is 0. A
    /// value of 0 or below matches no branch and goes straight to the callback and hiding. A
    /// FadeTime of 0 or less skips each loop, so only the start and end placements are applied.
    /// </summary>
    IEnumerator PlayAnimation(int _val)
    {
        IsPlaying = true;
        MyNumViewController.Value = _val;
        // Single digits move only the first digit sprite, at x -90, the same base x that Align
        // uses, while the object is set to 0.75 scale.
        if (0 < _val && _val < 10)
        {
            MyNumViewController.Align();
            MyNumViewController.DigitTransform[0].localPosition = new Vector3(-90.0f, POS_Y_START, 0.0f);
            MyTransform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
            var sec = FadeTime;
            var time = 0.0f;
            while (time < sec)
            {
                MyNumViewController.DigitTransform[0].localPosition = Vector3.Slerp(new Vector3(-90.0f, POS_Y_START, 0.0f), new Vector3(-90.0f, 0.0f, 0.0f), time / sec);
                time += Time.unscaledDeltaTime;
                yield return null;
            }

            MyNumViewController.DigitTransform[0].localPosition = new Vector3(-90.0f, 0.0f, 0.0f);
        }
        else if (10 <= _val && _val < 30)
        {
            // From 10 up, the whole object falls from y 200 and shrinks from 3x. The end scale
            // depends on the band: 1 for 10–29, 1.25 for 30–49, 1.5 for 50–99, and back to 1 from
            // 100 on.
            MyNumViewController.Align();
            transform.localPosition = new Vector3(0.0f, POS_Y_START, 0.0f);
            var sec = FadeTime;
            var time = 0.0f;
            while (time < sec)
            {
                transform.localPosition = Vector3.Slerp(new Vector3(0.0f, POS_Y_START, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), time / sec);
                transform.localScale = Vector3.Lerp(new Vector3(3.0f, 3.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), time / sec);
                time += Time.unscaledDeltaTime;
                yield return null;
            }
        }
        else if (30 <= _val && _val < 50)
        {
            MyNumViewController.Align();
            transform.localPosition = new Vector3(0.0f, POS_Y_START, 0.0f);
            var sec = FadeTime;
            var time = 0.0f;
            while (time < sec)
            {
                transform.localPosition = Vector3.Slerp(new Vector3(0.0f, POS_Y_START, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), time / sec);
                // Example: with FadeTime 0.5 and a value of 45, at time 0.25 the fraction is 0.5,
                // so the scale is 3 + (1.25 − 3) × 0.5 = 2.125.
                transform.localScale = Vector3.Lerp(new Vector3(3.0f, 3.0f, 1.0f), new Vector3(1.25f, 1.25f, 1.0f), time / sec);
                time += Time.unscaledDeltaTime;
                yield return null;
            }

            // The loop exits with a fraction below 1, so the resting position is set exactly here.
            transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (50 <= _val && _val < 100)
        {
            MyNumViewController.Align();
            transform.localPosition = new Vector3(0.0f, POS_Y_START, 0.0f);
            var sec = FadeTime;
            var time = 0.0f;
            while (time < sec)
            {
                transform.localPosition = Vector3.Slerp(new Vector3(0.0f, POS_Y_START, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), time / sec);
                transform.localScale = Vector3.Lerp(new Vector3(3.0f, 3.0f, 1.0f), new Vector3(1.5f, 1.5f, 1.0f), time / sec);
                time += Time.unscaledDeltaTime;
                yield return null;
            }

            transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (100 <= _val)
        {
            MyNumViewController.Align();
            transform.localPosition = new Vector3(0.0f, POS_Y_START, 0.0f);
            var sec = FadeTime;
            var time = 0.0f;
            while (time < sec)
            {
                transform.localPosition = Vector3.Slerp(new Vector3(0.0f, POS_Y_START, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), time / sec);
                transform.localScale = Vector3.Lerp(new Vector3(3.0f, 3.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), time / sec);
                time += Time.unscaledDeltaTime;
                yield return null;
            }

            transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // The callback runs while IsPlaying is still true, so a Play call made from inside it is
        // ignored.
        if (CallBack != null)
        {
            CallBack(_val);
        }
        MyNumViewController.HideView();
        IsPlaying = false;
    }

    IEnumerator Start()
    {
        yield return null;

        Initialized = true;

        yield break;
    }

    void Update()
    {
        if (!Initialized)
        {
            return;
        }
    }
}
