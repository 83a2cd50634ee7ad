using UnityEngine;

/// <summary>
/// アクター登録
/// </summary>
public class ActorRegister : MonoBehaviour
{
	/// <summary>
	/// 登録するアクターの種類
	/// </summary>
	[SerializeField]
	private ActorType Type;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// このコンポーネントは不要なので、無効化
		this.enabled = false;
	}

	/// <summary>
	/// 定期更新
	/// </summary>
	private void Update()
	{

	}
}
