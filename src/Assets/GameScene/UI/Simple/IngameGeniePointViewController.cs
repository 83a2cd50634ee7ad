/*
 * Shows GameManager.GeniePoint in a label and rewrites the text only when the value changes.
 * Polling starts a frame after Start so that GameManager can finish initializing first.
 */
using UnityEngine;
using System.Collections;

public class IngameGeniePointViewController : MonoBehaviour {

	[SerializeField]
	private UILabel Label;

    private bool Initialized = false;
    private int PrevNum;

    private void UpdateView()
    {
        if (GameManager.GeniePoint != PrevNum)
        {
            Label.text = GameManager.GeniePoint.ToString();
            PrevNum = GameManager.GeniePoint;
        }
    }

    IEnumerator Start () {
        // With PrevNum at 0, a total of 0 writes nothing, so the label keeps its authored text.
        PrevNum = 0;

        if (Label == null)
        {
            yield break;
        }

        // GameManager.Initialize()が終わるのを待つ
        yield return null;

        Initialized = true;
	}

    void Update()
    {
        if (!Initialized)
        {
            return;
        }

        UpdateView();
    }

}
