/*
 * Shows a join-state sprite that starts as "not joined". It switches to "joined" once the
 * NetWorkManager singleton reports being in a room with at least TurnOnNum room mates. Start needs
 * both the sprite and the manager. If either is missing, it logs an error and leaves Initialized
 * false, so Update does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameCoopState : MonoBehaviourBase
{
    const string STATE_JOINED = "action_join_entry01";
    const string STATE_NOT_JOINED = "action_join_entry02";
    const string STATE_DIE = "action_join_entry_die";

    [SerializeField]
    int TurnOnNum;
    [SerializeField]
    UISprite StateSprite;

    bool IsTurnedOn;

    bool _Initialized;
    public bool Initialized
    {
        get { return _Initialized; }
        private set { _Initialized = value; }
    }

    IEnumerator Start()
    {
        Initialized = false;

        IsTurnedOn = false;

        if (StateSprite == null)
        {
            Debug.LogError("UISpriteが設定されていません：" + MyGameObject.name);
            yield break;
        }

        yield return null;

        StateSprite.spriteName = STATE_NOT_JOINED;
        StateSprite.MakePixelPerfect();

        if (NetWorkManager.Instance == null)
        {
            Debug.LogError("NetWorkManagerが存在していません：" + MyGameObject.name);
            yield break;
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

        if (NetWorkManager.Instance == null)
        {
            return;
        }

        if (NetWorkManager.Instance.IsInRoom && NetWorkManager.Instance.RoomMateCount >= TurnOnNum)
        {
            // IsTurnedOn makes the switch one-way: the sprite is never set back, even if mates
            // later leave the room.
            if (!IsTurnedOn)
            {
                IsTurnedOn = true;

                StateSprite.spriteName = STATE_JOINED;
                StateSprite.MakePixelPerfect();
            }
        }
    }
}
