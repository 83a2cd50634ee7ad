/*
 * Shows a radio-chat menu of seven emotion buttons beside a screen corner chosen by handedness.
 * Each button handler hides the menu. Unless the cooldown is running, the handler then plays an
 * emotion for the player, starts a three-second cooldown and sets the static IsPlaying flag.
 * Update counts the cooldown down and restores the button colors when it expires.
 * IngameRadioChatButton toggles the menu through SwitchView.
 */
using UnityEngine;
using System.Collections;

public class IngameRadioChat : MonoBehaviourBase
{
    private readonly Vector3 POSITION_LEFT_HAND = new Vector3(-140, 360, 0.0f);
    private readonly Vector3 POSITION_RIGHT_HAND = new Vector3(140, 360, 0.0f);

    /// <summary>
    /// Cooldown in seconds. It is counted in unscaled time, so it still elapses while
    /// Time.timeScale is 0.
    /// </summary>
    private const float DELAY_TIME = 3.0f;

	[SerializeField]
	private Transform BottomLeftAnchorTransform;

    [SerializeField]
    private Transform BottomRightAnchorTransform;

    [SerializeField]
    private GameObject[] ChildObjects;

    [SerializeField]
    private UISprite[] ButtonSprite;

    private HandednessType PrevHandednessType;

    private float Timer;
    private bool IsShowing;

    /// <summary>
    /// Static, so one value is shared by every instance; each accepted click sets it.
    /// </summary>
    public static bool IsPlaying = false;

    private bool _Initialized;
    public bool Initialized
    {
        get { return _Initialized; }
        private set { _Initialized = value; }
    }


    // UIイベントから
    public void OnClickRadioChatButton_0()
    {
        // Hiding comes before the cooldown check, so a click during the cooldown closes the menu
        // without sending anything. The other six handlers follow the same steps with a different
        // emotion.
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.SHAZAI);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_1()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.KANSHA);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_2()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.AISATU);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_3()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.OWAKARE);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_4()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.RUN);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_5()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.OK);
        SetDelayToReady();
        IsPlaying = true;
    }

    // UIイベントから
    public void OnClickRadioChatButton_6()
    {
        HideView();

        if (Timer > 0.0f)
        {
            return;
        }

        SetEmotion(VoiceCommunicationName.NETA);
        SetDelayToReady();
        IsPlaying = true;
    }


    public void SwitchView()
    {
        // The flag is flipped first, and ShowView or HideView then writes the same value back.
        IsShowing = !IsShowing;
        if (IsShowing)
        {
            ShowView();
        }
        else
        {
            HideView();
        }
    }


    private void SwitchPosition()
    {
        // Right-handed play anchors to the bottom-left with offset (140,360); any other value
        // anchors to the bottom-right with (-140,360).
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

    private void SetEmotion(VoiceCommunicationName _emotion)
    {
        if (GameManager.PlayerActor != null)
        {
            // In a Photon room the RPC goes to all clients, this one included, so local playback
            // comes through the RPC. Outside a room the emotion plays directly. With no player
            // actor nothing plays, but the caller still starts the cooldown.
            if (NetWorkManager.Instance.IsInRoom)
            {
                GameManager.PlayerActor.MyPhotonView.RPC("SetEmotion", PhotonTargets.All, (int)_emotion);
            }
            else
            {
                GameManager.PlayerActor.MyTransform.GetComponent<PlayerEmotionActor>().Play(_emotion);
            }
        }
    }

    private void SetDelayToReady()
    {
        Timer = DELAY_TIME;

        for (int i = 0; i < ButtonSprite.Length; i++)
        {
            ButtonSprite[i].color = Color.gray;
        }
    }

    private void ShowView()
    {

        for (int i = 0; i < ChildObjects.Length; i++)
        {
            ChildObjects[i].SetActive(true);
        }

        IsShowing = true;
    }

    private void HideView()
    {

        for (int i = 0; i < ChildObjects.Length; i++)
        {
            ChildObjects[i].SetActive(false);
        }

        IsShowing = false;
    }

    IEnumerator Start()
    {
        // An empty inspector array is filled with the direct children, so by default the menu
        // hides and shows every child.
        if (ChildObjects.Length == 0)
        {
            ChildObjects = new GameObject[MyTransform.childCount];
            for (int i=0; i<MyTransform.childCount; i++)
            {
                ChildObjects[i] = MyTransform.GetChild(i).gameObject;
            }
        }

        SwitchPosition();
        PrevHandednessType = Config.handedness;

        yield return null;

        HideView();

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

        // Example: a click sets 3.0 and each frame subtracts the unscaled delta. On the frame the
        // value first drops below zero, the buttons turn white. After that, this block is skipped
        // until the next click.
        if (Timer > 0.0f)
        {
            Timer -= Time.unscaledDeltaTime;

            if(Timer < 0)
            {
                for (int i = 0; i < ButtonSprite.Length; i++)
                {
                    ButtonSprite[i].color = Color.white;
                }
            }
        }
    }
}
