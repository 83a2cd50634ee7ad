using UnityEngine;

/// <summary>
/// 長押しタップスクリプト.
/// </summary>
public class LongTap : MonoBehaviour {

	/// <summary>
	/// ロングタップ判断秒数.
	/// </summary>
	private const float LONGTAPDIRATION = 0.3f;
	
	/// <summary>
	/// 経過時間.
	/// </summary>
	private float sec = 0f;
	
	/// <summary>
	/// タップ中.
	/// </summary>
	private bool isTap = false;
	
	/// <summary>
	/// 送信先オブジェクト.
	/// </summary>
	public GameObject target;
	
	/// <summary>
	/// 短押し判定呼び出しメソッド.
	/// </summary>
	[SerializeField]
	public string TapFunction;
	
	/// <summary>
	/// 長押し判定呼び出しメソッド.
	/// </summary>
	[SerializeField]
	public string LongTapFunction;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {

	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update() {
		if (isTap) {
			this.sec += Time.deltaTime;
			if (this.sec >= LONGTAPDIRATION) {
				if (LongTapFunction != string.Empty) {
					target.SendMessage(LongTapFunction, gameObject, SendMessageOptions.DontRequireReceiver);
				}
				isTap = false;
				sec = 0f;
			}
		}
	}

	/// <summary>
	/// プレス判定.
	/// </summary>
	/// <param name="isPress">If set to <c>true</c> is press.</param>
	private void OnPress(bool isPress) {
		if (isPress) {
			this.sec = 0f;
			this.isTap = true;
		} else {
			if (isTap) {
				if (TapFunction != string.Empty) {
					target.SendMessage(TapFunction,  gameObject, SendMessageOptions.DontRequireReceiver);
				}
				isTap = false;
				sec = 0f;
			}
		}
	}

	/// <summary>
	/// ドラッグ判定.
	/// </summary>
	/// <param name="delat">Delat.</param>
	private void OnDrag(Vector2 delat) {
		isTap = false;
	}

	/// <summary>
	/// ドラッグアウト判定.
	/// </summary>
	private void OnDragOut() {
		isTap = false;
	}
}
