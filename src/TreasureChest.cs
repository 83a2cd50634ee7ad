/*
 * A breakable chest that counts itself in GameManager on Start and opens once when hit by a
 * collider tagged "PlayerAttack". Opening plays feedback, adds a combo and the opened count, and
 * zeroes the chest's own HP. Half a second later it spawns a rare or a common item bag for the
 * player.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 宝箱
/// </summary>
public class TreasureChest : MonoBehaviourBase
{
    private const float DELAY_POP_TIME = 0.5f;  // 出る-までの時間.

    public bool IsOpen;

    [SerializeField]
    private Animation MyAnimation;

    private void Start()
    {
        if (SingletonBehaviourBase<GameManager>.Instance != null)
        {
            GameManager.AddTreasureChestNum();
        }

        // Sets the trigger box to 3 units high and 1 wide and deep, whatever size was set in the
        // scene.
        MyGameObject.GetComponent<BoxCollider>().size = new Vector3(1, 3, 1);
    }

    private void Update()
    {

    }

    private void OnTriggerEnter(Collider col)
    {
        //攻撃を受けたら
        if (col.gameObject.tag == "PlayerAttack")
        {
            if (MyAnimation == null)
            {
                return;
            }

            if (IsOpen)
            {
                return;
            }
            // Setting the flag before any effects means later hits never open the chest again.
            IsOpen = true;

            ZALNETOR_Actor atkActor = col.gameObject.GetComponent<ZALNETOR_Actor>();
            if (atkActor != null)
            {
                if (atkActor.ParentActorName != ActorName.NONE)
                {
                    SoundManager.PlayVoiceCategory(-1, (int)atkActor.ParentActorName, -1, VOICEChannel.VoiceCategory.TREASURE);
                }
            }

            ZALNETOR_Status status = GetComponent<ZALNETOR_Status>();
            status.HP = 0;

            //アニメションを止めて再生する
            MyAnimation.PlayQueued("Base Stack");

            //there is effect when open treasure box
            EffectManager.Create(EffectNo.ef_hit, transform, new Vector3(0, 1, 0), "GAME3D", false);

            //open treasure box effect
            SoundManager.PlaySEWithSeNo(SeNo.QuestTreasure);
            GameManager.AddCombo(1);

            GameManager.AddOpenedTreasureChestNum();

            StartCoroutine("PopItem");
        }
    }

    private IEnumerator PopItem()
    {
        // WaitForSeconds uses scaled time, so the drop is held back while the game is paused.
        yield return new WaitForSeconds(DELAY_POP_TIME);

        if (GameManager.PlayerActor != null)
        {
            // No player means no drop; otherwise a failed rare roll always yields a common bag.
            if (DrawRareDrop())
            {
                PopRareDrop();
                GameManager.AddRareDropNum(1);
            }
            else
            {
                PopCommonDrop();
                GameManager.AddCommonDropNum(1);
            }
        }

        enabled = false;
    }

    private bool DrawRareDrop()
    {
        if (GameManager.CurrentGameData == null)
        {
            return false;
        }

        // レアドロ沸いた数がレアドロ適応数より小さい.
        if (GameManager.RareDropNum < GameManager.CurrentGameData.rare_drop_limit)
        {
            // 確率判定.
            if (UnityEngine.Random.Range(1, 10000) <= GameManager.CurrentGameData.rare_drop_rate)
            {
                // Random.Range with ints excludes its upper bound, so the roll is 1 to 9999. A
                // rare_drop_rate of 250 succeeds on 250 of 9999 values, about 2.5%, and a rate of
                // 0 never succeeds.
                return true;
            }
        }

        return false;
    }

    private bool DrawCommonDrop()
    {
        if (GameManager.CurrentGameData == null)
        {
            return false;
        }

        // ノーマルドロ沸いた数がノーマルドロ適応数より小さい.
        if (GameManager.CommonDropNum < GameManager.CurrentGameData.normal_drop_limit)
        {
            // 確率判定.
            if (UnityEngine.Random.Range(1, 10000) <= GameManager.CurrentGameData.normal_drop_rate)
            {
                return true;
            }
        }

        return false;
    }

    private void PopRareDrop()
    {
        Vector3 pos = transform.position;
        // The bag appears one unit above the chest and is given the player's transform.
        pos.y++;

        ActorItemBagRare.Create(pos, GameManager.PlayerActor.MyTransform);
    }

    private void PopCommonDrop()
    {
        Vector3 pos = transform.position;
        pos.y++;

        ActorItemBag.Create(pos, GameManager.PlayerActor.MyTransform);
    }
}
