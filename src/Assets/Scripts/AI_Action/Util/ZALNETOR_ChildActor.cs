/*
 * Marks an actor as a child by holding its parent link and slot index, and lets the parent trigger
 * the child's attacks by name.
 */
using UnityEngine;


//子供であることを証明させるクラス
//親子のネットワーク管理は親に任せる
public class ZALNETOR_ChildActor : ActorComponentBase
{
    //親アクター
    ZALNETOR_Actor parentActor = null;
    public ZALNETOR_Actor ParentActor{ get{return parentActor;} set{parentActor = value;}}

    //アクターの取得
    public ZALNETOR_Actor BaseActor{ get{return Actor;} }

    //子供を判別するためのインデックス数
    public int ChildIndex{get;set;}

    public void Attack(string _name)
    {
        Actor.Attack.Do(_name);
    }
}
