/*
 * Places the Majin button cluster according to the player's handedness. Right-handed play parents
 * it to the top-right anchor and any other value to the top-left; the three buttons and two
 * backing bars then go to fixed local offsets. Start applies the layout once. After a one-frame
 * wait, Update reapplies it whenever Config.handedness differs from the value last applied.
 */
using UnityEngine;
using System.Collections;

public class IngameMajinButtonPositionController : MonoBehaviourBase
{
    /// <summary>
    /// The left-hand offsets mirror these across x, e.g. button 1 at (-75,-225) versus (75,-225),
    /// so the cluster always extends away from its anchored corner.
    /// </summary>
    private readonly Vector3 POSITION_RIGHT_HAND_BUTTON_1 = new Vector3(-75.0f, -225.0f, 0.0f);
    private readonly Vector3 POSITION_RIGHT_HAND_BUTTON_2 = new Vector3(-75.0f, -75.0f, 0.0f);
    private readonly Vector3 POSITION_RIGHT_HAND_BUTTON_3 = new Vector3(-225.0f, -75.0f, 0.0f);

    private readonly Vector3 POSITION_LEFT_HAND_BUTTON_1 = new Vector3(75.0f, -225.0f, 0.0f);
    private readonly Vector3 POSITION_LEFT_HAND_BUTTON_2 = new Vector3(75.0f, -75.0f, 0.0f);
    private readonly Vector3 POSITION_LEFT_HAND_BUTTON_3 = new Vector3(225.0f, -75.0f, 0.0f);

    /// <summary>
    /// Each bar sits midway between two neighbouring buttons: bar 1 at (-75,-150) lies between
    /// buttons 1 and 2, and bar 2 at (-150,-75) lies between buttons 2 and 3.
    /// </summary>
    private readonly Vector3 POSITION_RIGHT_HAND_BAR_1 = new Vector3(-75.0f, -150.0f, 0.0f);
    private readonly Vector3 POSITION_RIGHT_HAND_BAR_2 = new Vector3(-150.0f, -75.0f, 0.0f);

    private readonly Vector3 POSITION_LEFT_HAND_BAR_1 = new Vector3(75.0f, -150.0f, 0.0f);
    private readonly Vector3 POSITION_LEFT_HAND_BAR_2 = new Vector3(150.0f, -75.0f, 0.0f);




    [SerializeField]
    private Transform TopRightAnchorTransform;

    [SerializeField]
    private Transform TopLeftAnchorTransform;


    // 絵本のボタン
    [SerializeField]
    private Transform Button1;
    [SerializeField]
    private Transform Button2;
    [SerializeField]
    private Transform Button3;

    // 絵本ボタンの裏の帯
    [SerializeField]
    private Transform BackgroundBar1;
    [SerializeField]
    private Transform BackgroundBar2;



    private HandednessType PrevHandednessType;

    private bool _Initialized;
    public bool Initialized
    {
        get { return _Initialized; }
        private set { _Initialized = value; }
    }

    private void SwitchPosition()
    {
        if (Config.handedness == HandednessType.RIGHT)
        {
            MyTransform.parent = TopRightAnchorTransform;

            // Assigning parent keeps the world position, so the local position is zeroed to snap
            // the cluster onto the new anchor.
            MyTransform.localPosition = Vector3.zero;

            Button1.localPosition = POSITION_RIGHT_HAND_BUTTON_1;
            Button2.localPosition = POSITION_RIGHT_HAND_BUTTON_2;
            Button3.localPosition = POSITION_RIGHT_HAND_BUTTON_3;

            BackgroundBar1.localPosition = POSITION_RIGHT_HAND_BAR_1;
            BackgroundBar2.localPosition = POSITION_RIGHT_HAND_BAR_2;
        }
        else
        {
            MyTransform.parent = TopLeftAnchorTransform;

            MyTransform.localPosition = Vector3.zero;

            Button1.localPosition = POSITION_LEFT_HAND_BUTTON_1;
            Button2.localPosition = POSITION_LEFT_HAND_BUTTON_2;
            Button3.localPosition = POSITION_LEFT_HAND_BUTTON_3;

            BackgroundBar1.localPosition = POSITION_LEFT_HAND_BAR_1;
            BackgroundBar2.localPosition = POSITION_LEFT_HAND_BAR_2;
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

        // Comparing with the last applied value means the reparenting runs only on a change, not
        // every frame.
        if (Config.handedness != PrevHandednessType)
        {
            SwitchPosition();
            PrevHandednessType = Config.handedness;
        }

    }
}
