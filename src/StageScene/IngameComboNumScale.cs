/*
 * Scales a transform evenly in x and y from one value to another over Duration. The values come
 * either from the inspector's FromScale and ToScale, copied into ScaleSetting by Start, or from
 * arguments passed to Play. A new Play stops a running animation by name and restarts from timer
 * 0, jumping to the new start scale.
 */
using UnityEngine;
using System.Collections;

public class IngameComboNumScale : MonoBehaviour
{
    enum SCALE_SETTING
    {
        FROM,
        TO,
    }

    [SerializeField]
    Transform TargetTransform;
    [SerializeField]
    float Duration;
    [SerializeField]
    float FromScale;
    [SerializeField]
    float ToScale;

    bool Initialized = false;
    bool _IsPlaying;
    public bool IsPlaying
    {
        get { return _IsPlaying; }
        private set { _IsPlaying = value; }
    }

    /// <summary>
    /// Holds the inspector pair, indexed by SCALE_SETTING. It is only filled in Start, so before
    /// Start runs both entries are 0.
    /// </summary>
    float[] ScaleSetting = new float[2];

    public void Play()
    {
        if (IsPlaying)
        {
            StopCoroutine("PlayAnimation");
        }

        StartCoroutine("PlayAnimation", ScaleSetting);
    }

    public void Play(float _from, float _to)
    {
        if (IsPlaying)
        {
            StopCoroutine("PlayAnimation");
        }

        float[] scale = { _from, _to };
        StartCoroutine("PlayAnimation", scale);
    }

    public IEnumerator PlayAnimation(float[] _scaleSetting)
    {
        IsPlaying = true;
        var timer = 0.0f;

        // Unscaled time keeps the animation running while timeScale is 0. A Duration of 0 skips
        // the loop and goes straight to the target.
        while (timer < Duration)
        {
            TargetTransform.localScale = Vector3.Lerp(new Vector3(_scaleSetting[(int)SCALE_SETTING.FROM], _scaleSetting[(int)SCALE_SETTING.FROM], 1.0f), new Vector3(_scaleSetting[(int)SCALE_SETTING.TO], _scaleSetting[(int)SCALE_SETTING.TO], 1.0f), timer / Duration);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        // The last loop step ends with a fraction below 1, so the target scale is set exactly
        // here.
        TargetTransform.localScale = new Vector3(_scaleSetting[(int)SCALE_SETTING.TO], _scaleSetting[(int)SCALE_SETTING.TO], 1.0f);

        IsPlaying = false;
    }

    IEnumerator Start()
    {
        if (TargetTransform == null)
        {
            TargetTransform = this.transform;
        }

        ScaleSetting[(int)SCALE_SETTING.FROM] = FromScale;
        ScaleSetting[(int)SCALE_SETTING.TO] = ToScale;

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
