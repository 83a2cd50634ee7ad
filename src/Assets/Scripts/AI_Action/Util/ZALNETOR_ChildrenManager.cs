/*
 * Spawns and links the child actors listed in the inspector settings when the parent starts, and
 * destroys the dependent ones when the parent is destroyed. Each setting yields one child at the
 * same array index, and cleanup relies on that pairing. Each child is placed by its start-position
 * rule and chained for following: the first follows the parent and each later one follows the
 * child before it.
 */
using UnityEngine;

public class ZALNETOR_ChildrenManager : ActorComponentBase
{
    //子供との関係
    public enum RelationType
    {
        Dependence      =   0,       //親が死んだらこいつ
        Independence    =   1,       //親が死んでも生きてていい
    }
    public enum StartPosType
    {
        Default         =   0,       //デフォ
        ParentPos       =   1,       //親基準
        BackParent      =   2,       //親の後ろ
        BackSibling     =   3,       //兄弟の後ろ
    }

    [System.Serializable]
    public class ChildSetting
    {
        [SerializeField]ActorName _childActorName;
        [SerializeField]RelationType _relation;
        [SerializeField]ActorType _generateActorType;
        [SerializeField]StartPosType _startPos;                  //初期位置

        public ActorName ChildActorName         { get  {return _childActorName;  } }
        public RelationType Relation            { get  {return _relation;  } }
        public ActorType GenerateActorType      { get  {return _generateActorType;  } }
        public StartPosType StartPos            { get  {return _startPos;} }

    }

    /// <summary>
    /// Far-off spawn point used by the Default rule and as the fallback.
    /// </summary>
    readonly Vector3 InitialPos = new Vector3(9999f,-9999f,9999f);
    [SerializeField]ChildSetting[] _childSettings;
    public ChildSetting[] ChildSettings { get{return _childSettings;} }

    ZALNETOR_ChildActor[] _myChildren;
    public ZALNETOR_ChildActor[] MyChildren { get{return _myChildren;} }
    protected override void Start()
    {
        _myChildren = new ZALNETOR_ChildActor[ChildSettings.Length];
        for(int i=0; i< ChildSettings.Length; i++)
        {
            Vector3 StartPos = InitialPos;
            switch(ChildSettings[i].StartPos)
            {
                case StartPosType.Default:
                StartPos = InitialPos;
                break;
                case StartPosType.ParentPos:
                StartPos = Actor.MyTransform.position;
                break;
                case StartPosType.BackParent:
                StartPos = Actor.MyTransform.position;
                // Places the child 1.5 units behind the parent, so a parent at the origin facing
                // +z gives (0, 0, -1.5).
                StartPos += Actor.MyTransform.forward*-1.5f;
                break;
                case StartPosType.BackSibling:
                if(i==0)
                {
                StartPos = Actor.MyTransform.position;
                StartPos += Actor.MyTransform.forward*-1.5f;
                }else{
                // The loop fills the array in order, so child i-1 already exists and child i goes
                // 1.5 units behind it.
                StartPos = _myChildren[i-1].MyTransform.position;
                StartPos += _myChildren[i-1].MyTransform.forward*-1.5f;                
                }
                break;
            }
            ZALNETOR_Actor childActor = ActorManager.CreateActor(ChildSettings[i].ChildActorName,ChildSettings[i].GenerateActorType,null,StartPos);
            
            // Each created actor must carry a ZALNETOR_ChildActor component, or the following
            // lines throw.
            _myChildren[i] = childActor.GetComponent<ZALNETOR_ChildActor>();
            _myChildren[i].ParentActor = Actor;
            _myChildren[i].ChildIndex = i;
            ZALNETOR_AI childAI = childActor.GetComponent<ZALNETOR_AI>();
            if(childAI != null)
            {
                if(i==0)
                {
                    // A child without a ZALNETOR_AI is still linked but gets no follow target.
                    childAI.FollowTarget = Actor;
                }else{
                    childAI.FollowTarget = _myChildren[i-1].BaseActor;
                }
            }
        }
    }

    protected void OnDestroy()
    {
        if(_myChildren == null)
        {
            return;
        }
        for(int i=0; i< _myChildren.Length; i++)
        {
            // Skips children that are already gone, and Independence children are left alive.
            if(_myChildren[i] == null)
            {
                continue;
            }
            if(ChildSettings[i].Relation == RelationType.Dependence)
            {
                Destroy(_myChildren[i].gameObject);
            }
        }
    }
}
