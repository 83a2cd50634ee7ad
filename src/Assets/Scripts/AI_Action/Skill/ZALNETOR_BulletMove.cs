/*
 * Moves a fired bullet straight along its actor's forward direction and removes it once it strays
 * off the navigation mesh. Do sets the speed and arms movement, Update then advances it each
 * frame, and FixedUpdate runs the navmesh check only for player and enemy bullets.
 */
using UnityEngine;

public class ZALNETOR_BulletMove : ZALNETOR_MoveBase
{
    bool IsShooted;

    protected override void Start ()
    {
        if(Actor == null)
        {
            Debug.LogError("【" + gameObject.name + "】component is null");
            return;
        }

        Initialized = true;
    }

    protected override void Update ()
    {
        if(Initialized == false){ return; }
        if(IsShooted)
        {
            // Steps MoveSpeed units along the actor's forward every frame, so the speed is per
            // frame rather than per second.
            MyTransform.localPosition += Actor.MyTransform.forward*MoveSpeed;
        }
    }
    void FixedUpdate()
    {
        switch (Actor.Type)
        {
            case ActorType.PLAYER_BULLET:
            case ActorType.ENEMY_BULLET:            
            CheckNavMesh();
            break;
        }

    }
    void CheckNavMesh()
    {
        UnityEngine.NavMeshHit hit;
        // Looks for the nearest navmesh point within 10 units, then within 100; if neither finds
        // one, the bullet is left alone.
        if(UnityEngine.NavMesh.SamplePosition(MyTransform.position,out hit,10f,UnityEngine.NavMesh.AllAreas) || UnityEngine.NavMesh.SamplePosition(MyTransform.position,out hit,100f,UnityEngine.NavMesh.AllAreas))
        {
            Vector3 diff = hit.position-MyTransform.position;
            diff.y=0;
            float sqrMag = Vector3.SqrMagnitude(diff);
            // Only horizontal drift counts, and 0.25 is 0.5 squared: a gap of 0.6 (0.36) runs the
            // edge test, while a gap of 0.4 (0.16) does not.
            if(sqrMag>0.25f)        //当たり判定より少し余裕を持たせて変える
            {
                UnityEngine.NavMeshHit mhit;
                if(UnityEngine.NavMesh.FindClosestEdge(MyTransform.position,out mhit,UnityEngine.NavMesh.AllAreas))
                {
                    float chk = Vector3.Dot(mhit.normal,MyTransform.position-mhit.position);
                    // A dot product of zero or less puts the bullet on the edge or on the side
                    // facing away from the edge normal.
                    if(chk<=0)
                    {
                        ActorManager.DestroyActor(Actor);
                    }
                }else                   //マップ外では破棄するようにする
                {
                    ActorManager.DestroyActor(Actor);
                }
            }
        }
    }
    public override void Do (float _speed ,float _direction, bool _turn = false)
    {
        // Only the speed is passed on, and the vector overload uses neither the direction nor the
        // turn flag.
        Do(_speed ,Vector3.zero, true);
    }

    public override void Do (float _speed ,Vector3 _move_vector, bool _turn = false)
    {
        MoveSpeed = _speed;
        IsShooted = true;
    }

    public override void Stop ()
    {
        
    }

}
