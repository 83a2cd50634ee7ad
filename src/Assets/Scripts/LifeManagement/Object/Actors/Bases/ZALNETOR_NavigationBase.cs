using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_NavigationBase : ActorComponentBase {

    protected enum TargetType {
        Position,
        Transform,
        None = -1,
    }

    // 近場のNavmesh探索距離
    private const float SearchNavmeshSampleRangeShort = 10.0f;
    // 遠場のNavmesh探索距離
    private const float SearchNavmeshSampleRangeLong = 100.0f;
    // Navmeshの+-0.05m以外の座標をとるならば、移動位置を矯正する
    private const float AdjustXZposThreshold = 0.05f;
    // y方向(階層変化)はかなりの差があった時に矯正
    private const float AdjustYposThreshold = 1.0f;

    protected Vector3 moveTargetPos;
    protected Transform moveTargetTrans;
    protected TargetType moveTargetType = TargetType.None;

    //===============================================================
    // [Property] Pathの通行マスク
    //===============================================================
    private int passableMask = -1;
    public int PassableMask
    {
        get { return passableMask; }
        set { passableMask = value; }
    }

    //===============================================================
    // [Property] bool型のワープフラグ扱い
    //===============================================================
    private Vector3 oldPosition = Vector3.zero; // 一つ前の行き先
    private bool isWarped = true;
    public bool IsWarped
    {
        get { return isWarped; }
        set { isWarped = value; }
    }

    //===============================================================
    // LifeManagementBase
    //===============================================================
    protected override void Awake()
    {
    }


    //===============================================================
    // Mono
    //===============================================================
    protected virtual void FixedUpdate()
    {
        AdjustPosition();
        if (moveTargetType == TargetType.Transform)
        {
            moveTargetPos = moveTargetTrans.position;
        }
    }

    //===============================================================
    // [Method] 目的地取得
    //===============================================================
    public virtual Vector3 GetNextTarget() {
        return moveTargetPos;
    }

    //===============================================================
    // [Method] Target系メソッド(SetやClear)
    //===============================================================
    public virtual void SetTarget(Vector3 _pos)
    {
        moveTargetPos = _pos;
        moveTargetType = TargetType.Position;
    }

    public virtual void SetTarget(Transform _t)
    {
        moveTargetTrans = _t;
        moveTargetPos = _t.position;
        moveTargetType = TargetType.Transform;
    }

    public virtual void ClearTarget()
    {
        moveTargetType = TargetType.None;
        moveTargetTrans = null;
    }

    public virtual bool IsValidPath()
    {
        return moveTargetType != TargetType.None;
    }

    //===============================================================
    // [Method] Path系メソッド(チェック)
    //===============================================================
    public virtual bool MoveCheckLine(Vector3 _pos)
    {
        return true;
    }
    public virtual bool MoveCheckPath(Vector3 _pos)
    {
        return true;
    }

    // 自オブジェクトの体積を３方向にレイキャストし、いずれかがNavMeshの端に当たらなければfalse
    protected bool checkTriRaycast( Vector3 start, Vector3 end, float rad ) {
        NavMeshHit nvMeshHit;
        for( int i = 0; i < 3; ++i ) {
            Vector3 dir = Quaternion.Euler( 0.0f, -90.0f + i * 90.0f, 0.0f ) * MyTransform.forward;
            dir = dir * rad + start;
            if( !NavMesh.Raycast(dir, end, out nvMeshHit, -1) ) {
                return false;
            }
        }
        return true;
    }
    

    //===============================================================
    // [Method] NavMesh系メソッド
    //===============================================================
#region NavMeshMethod
    // NavMesh上の座標に矯正する
    protected void AdjustPosition()
    {
        // 特例. Playerは自分の操作キャラのNavMeshのみを参照する
        if (tag == "Player" && Actor != GameManager.PlayerActor)
            return;

        // ワープ時の処理
        if (IsWarped) {
            oldPosition = Actor.MyRigidbody.position; // Rigidbody.positionは直近のFixedUpdateの値が入っているのでおそらくワープ直後の座標になる
            IsWarped = false;
        }

        NavMeshHit nvMeshHit;
        bool found = NavMesh.SamplePosition(MyTransform.position, out nvMeshHit, SearchNavmeshSampleRangeShort, -1);
        if (found == false)
        {
            found = NavMesh.SamplePosition(MyTransform.position, out nvMeshHit, SearchNavmeshSampleRangeLong, -1);
        }

        if ( found == true ) {
            // Y座標を除外して差分計算する事でXZ方向の差分だけを取る
            Vector3 diffVector = nvMeshHit.position - MyTransform.position;
            diffVector.y = 0.0f;
            float diffVectorSqr = Vector3.SqrMagnitude(diffVector);

            // ベース位置からの差分が一定値を超えたなら
            // 座標を移動させる
            if (diffVectorSqr > AdjustXZposThreshold * AdjustXZposThreshold)
            {
                Vector3 adjustPos = nvMeshHit.position;
                if (adjustPos.y - MyTransform.position.y < AdjustYposThreshold) {
                    adjustPos.y = MyTransform.position.y;
                }

                if (checkTriRaycast(oldPosition, adjustPos, 0.25f)) {
                    Actor.MyRigidbody.MovePosition(oldPosition);
                }
                else {
                    Actor.MyRigidbody.MovePosition(adjustPos);
                }

                // 吹き飛び状態の場合は
                if (Actor.Damager.NowBlowAway) {
                    // 逆方向に強引に進んでしまう
                    Vector3 nv = -Actor.MyRigidbody.velocity;
                    nv.y = 0.0f;
                    Actor.MyRigidbody.AddForce(nv, ForceMode.VelocityChange);
                }
            }
            else
            {
                // 実質XZが合っているならY方向は大きく離れてたら

                // NavMesh上の判定をとり直す
                Vector3 adjustPos = nvMeshHit.position;
                
                // 移動先までのレイ判定が通らない場合は元の位置
                if (checkTriRaycast(oldPosition, adjustPos, 0.25f)) {
                    Actor.MyRigidbody.MovePosition(oldPosition);
                }
                if (nvMeshHit.position.y - MyTransform.position.y > AdjustYposThreshold)
                {
                    adjustPos.y = nvMeshHit.position.y;
                    Actor.MyRigidbody.MovePosition(adjustPos);
                }
            }
        }
        oldPosition = Actor.MyRigidbody.position;
        IsWarped = false;
    }

    public bool CheckInsideNavMesh(Vector3 _pos, float _dist = 10.0f)
    {
        NavMeshHit hit;
        NavMeshHit edgeHit;

        bool onN = NavMesh.SamplePosition(_pos, out hit, _dist, -1);
        bool getE = NavMesh.FindClosestEdge(_pos, out edgeHit, -1);
        if (onN && getE)
        {
            float dot = Vector3.Dot(edgeHit.normal, _pos - edgeHit.position);
            if (dot >= 0)
            {
                return true;
            }
        }

        return false;
    }
#endregion NavMeshMethod

    //===============================================================
    // [Method] 自オブジェクトの座標と目的地との距離を取る(Trans取得用)
    //===============================================================
#region OtherMethod
    public float CalcTargetDist()
    {
        return Vector3.Distance(moveTargetPos, MyTransform.position);
    }

    public float CalcTargetDistSq()
    {
        return Vector3.SqrMagnitude( moveTargetPos - MyTransform.position );
    }
#endregion OtherMethod

    //===============================================================
    // [Method4AI]
    //===============================================================
    public Vector3 GetTargetPos()
    {
        return moveTargetPos;
    }
}
