/*
 * Shows GameManager.CoinNum in a UI label, polling it each frame and rewriting the text only when
 * the value changes.
 */
using UnityEngine;
using System.Collections;

public class IngameCoinViewController : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    [SerializeField]
    private UILabel Label;

    private bool Initialized;

    private int PrevNum;

    ////////////////////////////////////////////////////////////////////////////////
    #region Private Method
    private void UpdateView()
    {
        if (GameManager.CoinNum != this.PrevNum)
        {
            this.Label.text = GameManager.CoinNum.ToString();
            this.PrevNum = GameManager.CoinNum;
        }
    }
    #endregion

    #region MonoBehaviour
    private IEnumerator Start()
    {
        // Because PrevNum starts at 0, the label keeps its existing text until the coin count
        // first differs from 0.
        this.PrevNum = 0;
        if ( this.Label == null )
        {
            // Without a label Initialized stays false, so Update never polls.
            yield break;
        }
        yield return null;
        this.Initialized = true;

        yield break;
    }

    private void Update()
    {
        if ( !this.Initialized ) return;

        this.UpdateView();
    }
    #endregion
}
