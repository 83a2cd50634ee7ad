/*
 * Shakes a transform around the local position it had when Start ran, for VibrationTime seconds,
 * then puts it back. Play restarts a running shake. Because BasePosition is fixed once in Start, a
 * restart still ends at that same position.
 */
using UnityEngine;
using System.Collections;

public class IngameComboNumVibrator : MonoBehaviour
{
    [SerializeField]
    Transform TargetTransform;

    [SerializeField]
    float VibrationTime;
    [SerializeField]
    float VibrationRange;
    [SerializeField]
    bool IsRandomVibration;

    bool Initialized = false;
    Vector3 BasePosition;

    bool _IsPlaying;
    public bool IsPlaying
    {
        get { return _IsPlaying; }
        private set { _IsPlaying = value; }
    }

    public void Play()
    {
        if (IsPlaying)
        {
            StopCoroutine("PlayAnimation");
        }

        StartCoroutine("PlayAnimation");
    }

    public IEnumerator PlayAnimation()
    {
        IsPlaying = true;
        var timer = 0.0f;

        while (timer < VibrationTime)
        {
            // With IsRandomVibration off, the loop only waits out the time. With it on, x and y
            // each get a new offset every frame, from −|range| to range. For example, a range of 3
            // gives offsets from −3 to 3.
            if (IsRandomVibration)
            {
                TargetTransform.localPosition = new Vector3(BasePosition.x + UnityEngine.Random.Range(Mathf.Abs(VibrationRange) * -1, VibrationRange), BasePosition.y + UnityEngine.Random.Range(Mathf.Abs(VibrationRange) * -1, VibrationRange), BasePosition.z);
            }
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        TargetTransform.localPosition = BasePosition;

        IsPlaying = false;
    }

    IEnumerator Start()
    {
        if (TargetTransform == null)
        {
            TargetTransform = this.transform;
        }

        BasePosition = TargetTransform.localPosition;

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
