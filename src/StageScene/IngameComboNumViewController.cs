/*
 * Shows an integer as a row of digit sprites. Setting Value picks one sprite per decimal digit by
 * appending the digit character to SpriteBaseName and disables the unused sprites. If AutoAlign is
 * set, it also lays the digits out from x −90. HideView turns every sprite off until the next
 * visible value re-enables them.
 */
using UnityEngine;
using System.Collections;

public class IngameComboNumViewController : MonoBehaviour
{
    [SerializeField]
    bool HideValueOf0;
    [SerializeField]
    bool AutoAlign;
    [SerializeField]
    float DigitDistance;
    [SerializeField]
    string SpriteBaseName;
    [SerializeField]
    UISprite[] DigitSprite;

    bool Initialized = false;

    int _Value;
    public int Value
    {
        get { return _Value; }
        set
        {
            _Value = value;
            UpdateView(_Value);
        }
    }

    float _Alpha;
    float Alpha
    {
        get { return _Alpha; }
        set
        {
            _Alpha = value;
            SetAlpha(_Alpha);
        }
    }

    /// <summary>
    /// Built and cached from DigitSprite on first access.
    /// </summary>
    Transform[] _DigitTransform;
    public Transform[] DigitTransform
    {
        get
        {
            if (_DigitTransform == null)
            {
                _DigitTransform = new Transform[DigitSprite.Length];
                for (int i = 0; i < DigitSprite.Length; i++)
                {
                    _DigitTransform[i] = DigitSprite[i].transform;
                }
            }

            return _DigitTransform;
        }
    }

    public void HideView()
    {
        for (var i = 0; i < DigitSprite.Length; i++)
        {
            DigitSprite[i].enabled = false;
        }
    }

    public void Align()
    {
        Align(DigitDistance);
    }

    /// <summary>
    /// Only sprites that hold a digit are moved, each to x = −90 + distance × i, keeping its y. For
    /// a value of 42 and a distance of 60, the two digits sit at −90 and −30.
    /// </summary>
    public void Align(float _digitDistance)
    {
        var valString = Value.ToString();
        var basePos = -90.0f;
        for (var i = 0; i < DigitTransform.Length; i++)
        {
            if (i < valString.Length)
            {
                DigitTransform[i].localPosition = new Vector3(basePos + _digitDistance * i, DigitTransform[i].localPosition.y, 0.0f);
            }
        }
    }

    void UpdateView(int _val)
    {
        // With HideValueOf0 set, a zero hides every sprite. A negative value returns early and
        // leaves the previous digits on screen.
        if (_val == 0 && HideValueOf0)
        {
            HideView();
            return;
        }
        else if(_val < 0)
        {
            return;
        }

        var valString = _val.ToString();
        // If the number has more digits than there are sprites, only the leading digits are shown.
        for (var i = 0; i < DigitSprite.Length; i++)
        {
            if (i < valString.Length)
            {
                if (!DigitSprite[i].enabled)
                {
                    DigitSprite[i].enabled = true;
                }
                DigitSprite[i].spriteName = SpriteBaseName + valString[i].ToString();
                DigitSprite[i].MakePixelPerfect();
            }
            else
            {
                if (DigitSprite[i].enabled)
                {
                    DigitSprite[i].enabled = false;
                }
            }
        }

        if (AutoAlign)
        {
            Align();
        }
    }

    void SetAlpha(float _alpha)
    {
        for (var i = 0; i < DigitSprite.Length; i++)
        {
            DigitSprite[i].alpha = _alpha;
        }
    }

    /// <summary>
    /// With HideValueOf0 set, the digits are hidden one frame after Start begins, so they stay off
    /// until a non-zero Value is set.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        if (HideValueOf0)
        {
            HideView();
        }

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
