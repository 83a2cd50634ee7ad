/*
 * Lets the player pass a blocking collider in one direction only: Start hooks two trigger
 * components, the entrance trigger switches the wall collider off for the player, and the exit
 * trigger switches it back on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 一方通行の壁.
/// </summary>
public class OneWayWall : MonoBehaviour
{
    /// <summary>入口トリガー</summary>
    [SerializeField]
    private ColliderEventTrigger EnterTrigger;
    /// <summary>出口トリガー</summary>
    [SerializeField]
    private ColliderEventTrigger ExitTrigger;
    /// <summary>プレイヤーを入れないようにするための壁</summary>
    [SerializeField]
    private BoxCollider PlayerWall;
    
	/// <summary>
	/// 入口トリガーに入った時
	/// </summary>
	public void OnEnterTrigger(Collider _collider)
	{
        // Only objects tagged "Player" open the wall; other colliders leave it as it is.
        if (_collider.tag == "Player" && PlayerWall != null)
        {
            PlayerWall.enabled = false;
        }
    }

    /// <summary>
	/// 出口トリガーに入った時
	/// </summary>
    public void OnExitTrigger(Collider _collider)
    {
        if (_collider.tag == "Player" && PlayerWall != null)
        {
            PlayerWall.enabled = true;
        }
    }

	/// <summary>
	/// 開始処理.
	/// </summary>
	IEnumerator Start ()
	{
        if (EnterTrigger != null)
        {
            // Both triggers use their enter callback, so leaving the passage is detected by
            // entering the exit trigger.
            EnterTrigger.RegisterOnTriggerEnterCallBack(OnEnterTrigger);
        }
        else
        {
            Debug.LogWarning("入口のトリガーが設定されていません：" + gameObject.name);
        }

        if (ExitTrigger != null)
        {
            ExitTrigger.RegisterOnTriggerEnterCallBack(OnExitTrigger);
        }
        else
        {
            Debug.LogWarning("出口のトリガーが設定されていません：" + gameObject.name);
        }

        yield return null;
	}
}
