/*
 * Drives the multiplayer joiner indicator. It pins the Joiner group to a bottom corner chosen by
 * handedness. In online mode it shows, each frame, which of six sprites match the room's member
 * count and whether the room still accepts players. Start sets the initial in-room state and
 * layout and hides everything in offline mode. Update then calls JoinMenber while the room is open
 * and ClosedRoom otherwise. RoomIsClosed is shared by these two methods so the closed state is
 * written once per closure.
 */
using UnityEngine;

public class IngameMultiPlayerNumViewController : MonoBehaviour {

    private readonly Vector3 POSITION_RIGHT_HAND = new Vector3(-111.0f, 138.0f, 0.0f);
    private readonly Vector3 POSITION_LEFT_HAND = new Vector3(111.0f, 138.0f, 0.0f);

    [SerializeField]
    private Transform BottomRightAnchorTransform;

    [SerializeField]
    private Transform BottomLeftAnchorTransform;

    [SerializeField]
    private GameObject Joiner;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite1;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite2;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite3;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite4;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite5;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerSprite6;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerStateSprite;

    // JoinerのSprite
    [SerializeField]
    private GameObject JoinerStateSprite2;

    // 参加者受付中
    [SerializeField]
    private UILabel JoinLabel;

    private HandednessType PrevHandednessType;

    /// <summary>
    /// True once ClosedRoom has written the closed state; JoinMenber clears it so the next closure
    /// writes again.
    /// </summary>
    private bool RoomIsClosed;

    /// <summary>
    /// Right-handed play anchors to the bottom-right at (-111,138) and any other value to the
    /// bottom-left at (111,138), mirroring the offset across x.
    /// </summary>
    private void SwitchPosition()
    {
        if (Config.handedness == HandednessType.RIGHT)
        {
            Joiner.transform.parent = BottomRightAnchorTransform;
            Joiner.transform.localPosition = POSITION_RIGHT_HAND;
        }
        else
        {
            Joiner.transform.parent = BottomLeftAnchorTransform;
            Joiner.transform.localPosition = POSITION_LEFT_HAND;
        }
    }

    /// <summary>
    /// Sprites 4 to 6 and the second state sprite are hidden here in every case. Only the first
    /// three sprites, the first state sprite and the accepting-players label depend on being in a
    /// room.
    /// </summary>
    private void IsInroom()
    {
        JoinerSprite4.SetActive(false);
        JoinerSprite5.SetActive(false);
        JoinerSprite6.SetActive(false);
        JoinerStateSprite2.SetActive(false);

        if (NetWorkManager.Instance.IsInRoom)
        {
            JoinerSprite1.SetActive(true);
            JoinerSprite2.SetActive(true);
            JoinerSprite3.SetActive(true);
            JoinerStateSprite.SetActive(true);
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付中";            
        }
        else
        {
            JoinerSprite1.SetActive(false);
            JoinerSprite2.SetActive(false);
            JoinerSprite3.SetActive(false);
            JoinerStateSprite.SetActive(false);
            JoinLabel.enabled = false;
        }
    }

    /// <summary>
    /// A RoomMateCount of n shows the three sprites n to n+2; for example, 3 shows sprites 3, 4 and
    /// 5. A count of 4 also switches to the closed text and state sprite. Counts outside 1 to 4
    /// change no sprite.
    /// </summary>
    private void JoinMenber()
    {
        if (NetWorkManager.Instance.RoomMateCount == 1)
        {
            JoinerSprite1.SetActive(true);
            JoinerSprite2.SetActive(true);
            JoinerSprite3.SetActive(true);
            JoinerSprite4.SetActive(false);
            JoinerSprite5.SetActive(false);
            JoinerSprite6.SetActive(false);
            JoinerStateSprite2.SetActive(false);
            JoinerStateSprite.SetActive(true);
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付中";
        }
        else if (NetWorkManager.Instance.RoomMateCount == 2)
        {
            JoinerSprite1.SetActive(false);
            JoinerSprite2.SetActive(true);
            JoinerSprite3.SetActive(true);
            JoinerSprite4.SetActive(true);
            JoinerSprite5.SetActive(false);
            JoinerSprite6.SetActive(false);
            JoinerStateSprite2.SetActive(false);
            JoinerStateSprite.SetActive(true);
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付中";
        }
        else if (NetWorkManager.Instance.RoomMateCount == 3)
        {
            JoinerSprite1.SetActive(false);
            JoinerSprite2.SetActive(false);
            JoinerSprite3.SetActive(true);
            JoinerSprite4.SetActive(true);
            JoinerSprite5.SetActive(true);
            JoinerSprite6.SetActive(false);
            JoinerStateSprite2.SetActive(false);
            JoinerStateSprite.SetActive(true);
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付中";
        }
        else if (NetWorkManager.Instance.RoomMateCount == 4)
        {
            JoinerSprite1.SetActive(false);
            JoinerSprite2.SetActive(false);
            JoinerSprite3.SetActive(false);
            JoinerSprite4.SetActive(true);
            JoinerSprite5.SetActive(true);
            JoinerSprite6.SetActive(true);
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付終了";
            JoinerStateSprite2.SetActive(true);
            JoinerStateSprite.SetActive(false);
        }
        // Cleared on every call, including counts outside 1 to 4, so ClosedRoom runs again once
        // the room closes.
        RoomIsClosed = false;
    }

    /// <summary>
    /// After the first call, further calls do nothing until JoinMenber resets the flag.
    /// </summary>
    public void ClosedRoom()
    {
        if (RoomIsClosed == false)
        {
            JoinLabel.enabled = true;
            JoinLabel.text = "参加者受付終了";
            JoinerStateSprite2.SetActive(true);
            JoinerStateSprite.SetActive(false);
            RoomIsClosed = true;
        }

    }


    void Start()
    {
        RoomIsClosed = false;
        IsInroom();
        SwitchPosition();
        PrevHandednessType = Config.handedness;

        // Offline, everything is hidden and Update returns early, so neither the member display
        // nor the handedness layout changes afterwards.
        if (GameManager.IsOnlineMode == false)
        {
            JoinerSprite1.SetActive(false);

            JoinerSprite2.SetActive(false);

            JoinerSprite3.SetActive(false);

            JoinerSprite4.SetActive(false);

            JoinerSprite5.SetActive(false);

            JoinerSprite6.SetActive(false);

            JoinLabel.enabled = false;

            JoinerStateSprite2.SetActive(false);

            JoinerStateSprite.SetActive(false);
        }
    }
    void Update()
    {
        if (GameManager.IsOnlineMode == false)
        {
            return;
        }

        if (Config.handedness != PrevHandednessType)
        {
            SwitchPosition();
            PrevHandednessType = Config.handedness;
        }


        // Not being in a room also takes this branch, so the closed text and state sprite appear
        // even where IsInroom hid them at Start.
        if (NetWorkManager.Instance.IsInRoom && GameManager.IsClosedRoom == false)
        {
            JoinMenber();
        }
        else
        {
            ClosedRoom();
        }
    }
}
