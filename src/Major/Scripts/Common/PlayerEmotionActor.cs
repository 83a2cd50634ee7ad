/*
 * Shows a player's emotion for a fixed time. Play triggers a communication voice and an icon above
 * the player, then starts a countdown that Update runs down before removing the icon. Start takes
 * the actor from this object if none is assigned, and sets the ready flag only after one frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤーの感情を管理するクラス
/// </summary>
public class PlayerEmotionActor : MonoBehaviour {
	private const float EMOTION_TIME	= 3.0f;		// 感情表現にかかる時間
	[SerializeField]
	private ZALNETOR_Actor	Actor;						// アクタークラス
	private GameObject	EmotionEffectObject;		// 感情表現エフェクトゲームオブジェクト
	private float		Timer;						// デルタタイム計測用タイマー

	private bool		_Initialized;				// 初期化済みフラグ
	public bool Initialized {
		get {
			return _Initialized;
		}
		private set {
			_Initialized = value;
		}
	}

	private bool		_IsPlaying;					// 感情表現表示中フラグ
	public bool IsPlaying {
		get {
			return _IsPlaying;
		}
		private set {
			_IsPlaying = value;
		}
	}

	/// <summary>
	/// 感情表現の表示
	/// </summary>
	/// <param name="_emotion">感情表現ID</param>
	public void Play(VoiceCommunicationName _emotion) {
		// ボイス再生
		PlayVoice(_emotion);

		// エフェクト表示
		ShowEmotionEffect(_emotion);

		// Restarting the timer here means a second Play during a display gets a full three seconds
		// again, because the old icon is replaced.
		Timer = EMOTION_TIME;
		IsPlaying = true;
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	void PlayVoice(VoiceCommunicationName _emotion) {
		if(Actor == null) {
			Debug.LogError("Actorがnullです。");
			return;
		}
		// Selects which communication voice to play, then plays that category for this actor's
		// character.
		SoundManager.SetPlayVoiceCommunication(_emotion);
		SoundManager.PlayVoiceCategory(-1, (int)Actor.MyActorName, -1, VOICEChannel.VoiceCategory.COMMUNICATION);
	}

	/// <summary>
	/// 感情表現エフェクト表示
	/// </summary>
	void ShowEmotionEffect(VoiceCommunicationName _emotion) {
		// 表示中のエフェクトがあるなら削除
		if(EmotionEffectObject) {
			// Only one icon exists at a time, so the previous one is removed before a new one is
			// made, even outside a room.
			Destroy(EmotionEffectObject);
			EmotionEffectObject = null;
		}

		// エフェクト表示
		if(Actor == null) {
			Debug.LogError("Actorがnullです。");
			return;
		}

		// ルーム内でのみ表示
		if(NetWorkManager.Instance.IsInRoom) {
			// Each icon is attached to this transform two units up. Values not listed in the
			// switch leave EmotionEffectObject null, so only the voice plays.
			switch(_emotion) {
			case VoiceCommunicationName.AISATU:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_hello, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.KANSHA:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_thanks, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.SHAZAI:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_sorry, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.OWAKARE:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_bye, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.NETA:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_jokes, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.RUN:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_run, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			case VoiceCommunicationName.OK:
				EmotionEffectObject = EffectManager.Create(EffectNo.icon_ok, transform, new Vector3(0.0f, 2.0f, 0.0f), "GAME3D");
				break;
			}
		}
	}

	/// <summary>
	/// 感情表現エフェクト非表示
	/// </summary>
	void HideEmotionEffect() {
		if(EmotionEffectObject) {
			Destroy(EmotionEffectObject);
			EmotionEffectObject = null;
		}
	}

	// Use this for initialization
	IEnumerator Start () {
		EmotionEffectObject = null;

		// Actorの取得
		if(Actor == null) {
			Actor = (ZALNETOR_Actor)transform.GetComponent<ZALNETOR_Actor>();
		}

		// 感情表現表示中フラグOFF
		IsPlaying = false;

		// Waiting one frame delays Initialized, so Update does no countdown on the first frame.
		yield return null;

		// 初期化済み
		Initialized = true;
	}

	// Update is called once per frame
	void Update () {
		if(!Initialized) {
			return;
		}

		// 感情表現表示中
		if(IsPlaying) {
			// デルタタイム処理
			Timer -= Time.unscaledDeltaTime;

			// 表示終了
			if(Timer < 0.0f) {
				HideEmotionEffect();
				IsPlaying = false;

                // Also clears the shared radio chat playing flag when the display ends.
                IngameRadioChat.IsPlaying = false;
			}
		}
	}
}
