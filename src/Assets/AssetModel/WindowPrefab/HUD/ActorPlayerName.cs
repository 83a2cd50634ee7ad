/*
 * Floats a name label above an assigned target in online play. Enabled instances sit in a shared
 * static list, and Attach hands a target and name to the first free one. Start finds the label
 * after one frame, hides it, then waits until the player actor and cameras exist before raising
 * Initialized. FixedUpdate then hides the label or shows it and moves it over the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorPlayerName : MonoBehaviour
{
	private const float ADD_POS = 1.8f;

	/// <summary>初期化フラグ</summary>
	private bool Initialized;

	/// <summary>名前</summary>
	private UILabel NameLabel;
	
	/// <summary>自分のトランスフォーム</summary>
	private Transform MyTransform;

	/// <summary>操作対象のトランスフォーム</summary>
	private Transform TargetTransform;

	/// <summary>いろんな操作対象を設定して、今設定したいのはだれ？を管理するリスト</summary>
	private static List<ActorPlayerName> ActorPlayerNameList = new List<ActorPlayerName>();
	
	/// <summary>新しい操作対象を指定する</summary>
	public static bool Attach(Transform _transform, string _name)
	{
		// Returns false when every instance already has a target or has not yet found its label;
		// Start looks the label up only after one frame, so Attach right after spawning can fail.
		// With Unity's null comparison, a destroyed target counts as null, so its slot becomes
		// free again.
		for (int i = 0; i < ActorPlayerNameList.Count; i++)
		{
			if (ActorPlayerNameList[i].TargetTransform == null && ActorPlayerNameList[i].NameLabel != null)
			{
				ActorPlayerNameList[i].TargetTransform = _transform;
				ActorPlayerNameList[i].NameLabel.text = _name;
				return true;
			}
		}

		return false;
	}

	/// <summary>名前を表示する</summary>
	private void ShowNameLabel()
	{
		// Checking first avoids writing enabled on every physics step.
		if(NameLabel.enabled == false)
		{
			NameLabel.enabled = true;
		}
	}

	/// <summary>名前を非表示にする</summary>
	private void HideNameLabel()
	{
		if(NameLabel.enabled == true)
		{
			NameLabel.enabled = false;
		}
	}

	/// <summary>描画位置の更新</summary>
	private void UpdateNameLabelPosition()
	{
		// オブジェクトの上、ADD_POSの位置
		Vector3 pos = new Vector3(TargetTransform.position.x,
									  TargetTransform.position.y + ADD_POS,
									  TargetTransform.position.z);
		
		// 打ち込んだ位置がどんな感じにスクリーンに表示されているかを確認する
		Vector3 worldPos2d = InputManager.Instance.GameCamera.WorldToViewportPoint(pos);
		
		// 実際にどこ表示すべきか（変更しないといけないの位置）を、もう一つのカメラの目線で確認する
		Vector3 viewPortPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos2d);
		
		// UI上の表示だから、０にしないと格好が悪い
		viewPortPos.z = 0f;

		// 位置の設定
		MyTransform.position = viewPortPos;
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		// The transform is cached before the yield; the label lookup happens after it.
		MyTransform = transform;
		
		yield return null;
		
		// 必要なコンポーネントをGetComponentで取得（数珠つなぎなので注意）
		NameLabel = gameObject.GetComponent<UILabel>();
				
		if(NameLabel == null)
		{
			Debug.LogError("NameLabel is null.");
			yield break;
		}
		
		// 最初は非表示にする
		NameLabel.enabled = false;

		// 名前を空にする
		NameLabel.text = string.Empty;
		
		// Until all of these exist, Initialized stays false and FixedUpdate does nothing.
		while(GameManager.PlayerActor == null)
		{
			yield return null;
		}

		while(InputManager.Instance == null)
		{
			yield return null;
		}
		
		while(InputManager.Instance.GameCamera == null)
		{
			yield return null;
		}

		while(InputManager.Instance.HUDCamera == null)
		{
			yield return null;
		}
		
		// 初期化終了
		Initialized = true;
	}

	private void FixedUpdate()
	{
		if(Initialized == false)
		{
			return;
		}
		
		// The label is hidden when there is no target, offline, after game over, or while the
		// player's special skill plays.
		if(TargetTransform == null)
		{
			HideNameLabel();
			return;
		}
		
		if(GameManager.IsOnlineMode == false)
		{
			HideNameLabel();
			return;
		}
		
		if(GameManager.IsGameOver == true)
		{
			HideNameLabel();
			return;
		}

		// PlayerActor is non-null here because Start waited for it before raising Initialized.
		if(GameManager.PlayerActor.SpecialSkill.NowPlaying == true)
		{
			HideNameLabel();
			return;
		}

		ShowNameLabel();
		// The position is 1.8 units above the target, projected through the game camera's viewport
		// into the UI camera's world with z set to 0.
		UpdateNameLabelPosition();
	}

	/// <summary>コンポーネントが有効化された時</summary>
	private void OnEnable()
	{
		// Only enabled instances can be handed targets by Attach.
		ActorPlayerNameList.Add(this);
	}
	
	/// <summary>コンポーネントが無効化された時</summary>
	private void OnDisable()
	{
		ActorPlayerNameList.Remove(this);
	}
}
