/*
 * Runs an actor's special skill. Do checks that the actor is alive, idle, has 100 SP and can be
 * controlled, then plays a voice, stops attacking and starts the skill coroutine. The coroutine
 * marks the skill as playing and, for the owner in a room, relays it to others by RPC. It plays an
 * effect, then either waits a second or spends SP, sets invincibility and waits for the cut-in.
 * Finally it clears the effect, attacks with the skill, waits another second and clears
 * NowPlaying.
 */
using System.Collections;
using UnityEngine;

public class ZALNETOR_SpecialSkill : ZALNETOR_SpecialSkillBase {

#region MonoBehaviour functions

    protected override void Start( )
	{
		if (Actor == null)
		{
			Actor = this.GetComponent<ZALNETOR_Actor>();
		}
		Initialized = true;
	}
	

	protected override void Update( )
	{
		if (!Initialized)
		{
			return;
		}
	}
#endregion

    public override void Do()
    {
        if (!Initialized)
        {
            return;
        }

		if (Actor == null)
		{
			return;
		}
		
		// 死亡時は不発
		if (!Actor.Status.IsAlive)
		{
			return;
		}
		
		// 発動中は不発
		if (NowPlaying)
		{
			return;
		}

		// SPの残量が不足していたら不発
		if (Actor.Status.SP < 100.0f)
		{
			return;
		}

		// コントロール出来ない時は不発
		if (!InputManager.IsControll)
		{
			return;
		}

		// ボイス再生
		SoundManager.PlayVoiceCategory( -1,
									(int)Actor.MyActorName,
									-1,
									VOICEChannel.VoiceCategory.SKILL);
		// 攻撃をやめる
		Actor.Attack.Stop();

		StartSpecialSkill();
    }
	
	/// <summary>
	/// 必殺技を開始する
	/// </summary>
	public void StartSpecialSkill()
	{
		if (NowPlaying)
		{
			Debug.LogError("既にスキルを発動しています。");
			return;
		}

		// The coroutine sets NowPlaying before its first yield, so a second call made right after
		// this one is already rejected.
		StartCoroutine("SpecialSkill");
	}
	
	
	/// <summary>
	/// 必殺技
	/// </summary>
	private IEnumerator SpecialSkill()
	{
		NowPlaying = true;

		// 他のプレイヤーに処理を伝える
		if (NetWorkManager.Instance.IsInRoom && Actor.MyPhotonView.isMine)
		{
			Actor.MyPhotonView.RPC("DoSpecialSkill", PhotonTargets.Others);
		}

		// パーティクル生成
		SoundManager.PlaySEWithSeNo(SeNo.QuestSkill, 0.0f, 1.0f);
		var effectObject = EffectManager.Create(EffectNo.ef_skill,
												Actor.MyTransform,
												Vector3.zero,
												"GAME3D");

		// 他プレイヤーの場合
		if ((Actor.MyGameObject.layer & 20) == 20)
		{
			var index_num = 0;
			// If no co-op player owns this view, index 0 is used for the voice.
			for(var i = 0; i < GameManager.CoopPlayerList.Count; i++)
			{
				if (GameManager.CoopPlayerList[i].PhotonID == Actor.MyPhotonView.ownerId)
				{
					index_num = i;
					break;
				}
			}

			SoundManager.PlayVoiceCategory( -1,
										-1,
										index_num,
										VOICEChannel.VoiceCategory.SKILL);
			yield return new WaitForSeconds(1.0f);
		}
		// 自分のプレイヤーの場合
		else
		{
			// SPを消費
			Actor.Status.SubSP(100.0f);
			// 無敵をセットする
			Actor.Status.SetInvincibleTime(3.0f, false);
			
			// カットイン
			IngameCutIn.Instance.Play(Actor.Status.SlotIndex);

			// カットインが終わるまで待機
			while (IngameCutIn.Instance.IsPlaying)
			{
				yield return null;
			}

			// スキル発動の登録
			GameManager.RegisterUseSkill(Actor.Status.GetSkill());
		}

		// パーティクル削除
		Destroy(effectObject);

		// 攻撃判定
		Actor.Attack.Do(Actor.Status.GetSkill());

		// ちょっとまつ
		yield return new WaitForSeconds(1.0f);

		NowPlaying = false;
	}
}
