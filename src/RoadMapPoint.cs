/*
 * One node of a route under a RoadMap parent. On Start it registers with that parent, and it
 * becomes an END point when it has no onward point or points only to itself. When the player
 * touches it and it has at most one next point, it may ask the parent to warp the player, then
 * sets the parent's target to the next point.
 */
using UnityEngine;
using System;

/// <summary>
/// 次の扉を選択可能にするクラス.
/// </summary>
public class RoadMapPoint : MonoBehaviourBase
{
    /// <summary>ポイントの種類.</summary>
    public enum PointType
    {
        /// <summary>通常.</summary>
        WAY,
        /// <summary>ワープポイント.</summary>
        WARP,
        /// <summary>開始地点.</summary>
        START,
        /// <summary>終了地点.</summary>
        END,
    }

    /// <summary>ポイントの種類.</summary>
    [SerializeField]
    private PointType _Type;
    public PointType Type
    {
        get
        {
            return _Type;
        }
        private set
        {
            _Type = value;
        }
    }

    /// <summary>次の地点およびワープ地点.通常は一つ.</summary>
    [SerializeField]
    private RoadMapPoint[] _NextPoint;
    public RoadMapPoint[] NextPoint
    {
        get
        {
            return _NextPoint;
        }
    }

    /// <summary>通行可能なアクター.</summary>
    [SerializeField]
    private ActorName[] _AllowActor;
    /// <summary>通行可能なアクター.0の場合は誰でも.</summary>
    public ActorName[] AllowActor
    {
        get
        {
            return _AllowActor;
        }
    }
    /// <summary>プレイヤーアクターが通行可能ならtrue.</summary>
    public bool IsPermit
    {
        get
        {
            // A null or empty allow list admits any actor; otherwise the player actor's name must
            // appear in it.
            if (AllowActor == null)
            {
                return true;
            }

            if (_AllowActor.Length == 0)
            {
                return true;
            }

            for (int i = 0; i < AllowActor.Length; i++)
            {
                if (AllowActor[i] == GameManager.PlayerActor.MyActorName)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>親オブジェクトのRoadMap.</summary>
    private RoadMap MyRoadMap;

	/// <summary>
	/// 始めに呼ばれる。
	/// </summary>
	private void Start ()
	{
        // 親のRoadMapを取得.
        MyRoadMap = MyTransform.parent.GetComponent<RoadMap>();
        // 登録.
        MyRoadMap.Register(this);

        // 自身しかいない場合、ゴールポイントにする.
        if (NextPoint == null || NextPoint.Length == 0 || NextPoint[0] == this)
        {
            // This overrides the serialized type, so a point set up as WARP or START with no
            // onward point also becomes END.
            Type = PointType.END;
        }
	}
	
	/// <summary>
	/// 毎フレーム呼ばれる.
	/// </summary>
	private void Update ()
	{
	}

    /// <summary>
    /// クライアントオブジェクトで呼ばれる.
    /// </summary>
    private void OnTriggerEnter(Collider _collider)
    {
        // Only colliders tagged "Player" start route handling; a null next-point array ends it at
        // once.
        if (_collider.tag == "Player")
        {
            if (NextPoint == null)
            {
                return;
            }

            #region パス選択

            if (NextPoint.Length < 2)
            {
                switch (_Type)
                {
                    #region ワープ情報
                    case PointType.WARP:
                        // The parent RoadMap receives this message and warps the player to
                        // NextPoint[0]'s position.
                        MyTransform.parent.SendMessage("Warp", NextPoint[0]);
                        break;
                    #endregion

                    #region ゴール
                    case PointType.END:
                        MyRoadMap.SetTargetPoiont(null);
                        break;
                    #endregion
                }

                // This runs after the switch, so it decides the final target. For an END point
                // whose only next point is itself, the null set above is replaced by the point
                // itself.
                if (NextPoint.Length == 0)
                {
                    MyRoadMap.SetTargetPoiont(null);
                }
                else
                {
                    MyRoadMap.SetTargetPoiont(NextPoint[0]);
                }
            }
            else
            {
            }

            #endregion
        }
    }
}
