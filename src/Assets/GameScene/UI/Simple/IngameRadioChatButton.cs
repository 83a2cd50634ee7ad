/*
 * Positions the radio-chat toggle button in a bottom corner chosen by handedness and forwards its
 * click to IngameRadioChat.SwitchView. After a one-frame wait, Update reapplies the corner
 * whenever Config.handedness changes.
 */
using UnityEngine;
using System.Collections;

public class IngameRadioChatButton : MonoBehaviourBase {

    private readonly Vector3 POSITION_LEFT_HAND = new Vector3(-270, 160, 0.0f);
    private readonly Vector3 POSITION_RIGHT_HAND = new Vector3(50, 160, 0.0f);

	[SerializeField]
	private Transform BottomLeftAnchorTransform;

    [SerializeField]
    private Transform BottomRightAnchorTransform;

    [SerializeField]
    private IngameRadioChat RadioChat;

    private HandednessType PrevHandednessType;

    private bool _Initialized;
    public bool Initialized
    {
        get { return _Initialized; }
        private set { _Initialized = value; }
    }

    // UIイベントから
    public void OnClickRadioChatButton()
    {
        // Each click flips the menu between shown and hidden.
        RadioChat.SwitchView();
    }

    private void SwitchPosition()
    {
        // Right-handed play anchors to the bottom-left at (50,160); any other value anchors to the
        // bottom-right at (-270,160). These two offsets are not mirror images of each other.
        if (Config.handedness == HandednessType.RIGHT)
        {
            MyTransform.parent = BottomLeftAnchorTransform;
            MyTransform.localPosition = POSITION_RIGHT_HAND;
        }
        else
        {
            MyTransform.parent = BottomRightAnchorTransform;
            MyTransform.localPosition = POSITION_LEFT_HAND;
        }

    }

    IEnumerator Start()
    {
        SwitchPosition();
        PrevHandednessType = Config.handedness;

        yield return null;

        Initialized = true;
    }

    void Update()
    {
        if (!Initialized)
        {
            return;
        }

        if (Config.handedness != PrevHandednessType)
        {
            SwitchPosition();
            PrevHandednessType = Config.handedness;
        }
    }
}
