/*
 * Keeps the registry of route points placed under this object and the point the player should head
 * for next. Each RoadMapPoint registers itself here in its Start. When the player enters a point,
 * that point updates TargetPoint or asks this object by message to warp the player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 次の扉を選択可能にするクラス.
/// </summary>
public class RoadMap : MonoBehaviourBase
{
    /// <summary>状態.</summary>
    private enum RoadMapState
    {
        /// <summary>何もしていない状態.</summary>
        IDLE,
        /// <summary>ユーザーの選択待ち状態.</summary>
        WAIT_FOR_USER_SELECT,
    }

    /// <summary>状態.</summary>
    private RoadMapState State = RoadMapState.IDLE;

    private RoadMapPoint _TargetPoint;
    /// <summary>ゴール位置.</summary>
    public RoadMapPoint TargetPoint
    {
        get
        {
            return _TargetPoint;
        }
        private set
        {
            _TargetPoint = value;
        }
    }

    /// <summary>スタート位置を返す.</summary>
    public RoadMapPoint StartPos
    {
        get
        {
            // Returns the first registered point typed START, in registration order, or null if
            // none is registered yet.
            foreach (RoadMapPoint point in RoadMapPointList)
            {
                if (point.Type == RoadMapPoint.PointType.START)
                {
                    return point;
                }
            }

            return null;
        }
    }

    /// <summary>ユーザーが選択するのを待っている時はtrue.</summary>
    public bool WaitingUserSelect
    {
        get
        {
            if (State == RoadMapState.WAIT_FOR_USER_SELECT)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>RoadMapPointのリスト.</summary>
    private List<RoadMapPoint> RoadMapPointList = new List<RoadMapPoint>();

    /// <summary>
    /// 登録
    /// </summary>
    public void Register(RoadMapPoint _point)
    {
        // Null points are rejected with an error and duplicates with a warning, so each point
        // appears in the list at most once.
        if (_point == null)
        {
            Debug.LogError("RoadMapPoint is null");
            return;
        }

        if (RoadMapPointList.Contains(_point))
        {
            Debug.LogWarning("Has same RoadMapPoint");
            return;
        }

        RoadMapPointList.Add(_point);
    }

    /// <summary>
    /// 登録解除
    /// </summary>
    public void UnRegister(RoadMapPoint _point)
    {
        if (_point == null)
        {
            Debug.LogError("RoadMapPoint is null");
            return;
        }

        // Removing a point that was never registered is silently ignored.
        if (!RoadMapPointList.Contains(_point))
        {
            return;
        }

        RoadMapPointList.Remove(_point);
    }

    /// <summary>
    /// 目的位置を設定する.
    /// </summary>
    public void SetTargetPoiont(RoadMapPoint _point)
    {
        // Null is a valid target; RoadMapPoint passes it when the player reaches an end point.
        TargetPoint = _point;
    }

	/// <summary>
	/// 始めに呼ばれる。
	/// </summary>
	private void Start ()
	{
	}
	
	/// <summary>
	/// 毎フレーム呼ばれる.
	/// </summary>
	private void Update ()
	{
	}

    /// <summary>
    /// 消される時に呼ばれる.
    /// </summary>
    private void OnDestroy()
    {
        RoadMapPointList.Clear();
    }

    #region RPC関数

    /// <summary>
    /// ワープ
    /// </summary>
    private void Warp(RoadMapPoint _point)
    {
        // Reached through SendMessage("Warp") from a RoadMapPoint, which is why a private method
        // works; the player is moved to the given point's position.
        GameManager.Warp(_point.MyTransform.position);
    }

    #endregion
}
