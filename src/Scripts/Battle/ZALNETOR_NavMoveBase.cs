/*
 * Base navigation-movement component that actor movers derive from. It holds a non-negative move
 * speed, which Start seeds from the actor's status, along with an AI settings reference and
 * navmesh and turn flags. Every movement method here is an empty virtual or one that returns true.
 */
using UnityEngine;


public class ZALNETOR_NavMoveBase : ActorComponentBase
{
	/// <summary>
	/// 移動不能の時は、trueを設定する。通常のTrue、False・・・ターゲットに向かっていないときはTrue,向かっているときはFalse
	/// </summary>
	protected bool enableTurn = true;

	/// <summary>
	/// ナビメッシュに画面外に出てしまった時は、強制的にエージェントの座標をナビメッシュに出現してしまう事とするため。
	/// </summary>
	private bool enableNavMesh = true;
	
	public bool Disable { get;set; }
	public bool EnableNavMesh 
	{
		get{ return enableNavMesh; }
		set{ enableNavMesh = value; }
	}
	
	float moveSpeed;
	public float MoveSpeed 
	{
		get{ return moveSpeed; }
		set
		{ 
			// A negative value is ignored rather than clamped, so assigning -1 keeps the previous
			// speed.
			if(value < 0f){
				return;
			} else {
				moveSpeed = value; 
			}
		}
	}

    AISettingData aiData;
    public AISettingData AIData
    {
        get { return aiData; }
        set { aiData = value; }
    }

    protected override void Start()
    {
        base.Start();
        // Actor and Status are both checked, so a component without them keeps the default speed
        // of 0.
        if (Actor && Actor.Status)
        {
            this.MoveSpeed = Actor.Status.MoveSpeed;
        }
    }

	public virtual void Play(){

	}
	public virtual void Stop(){

	}
	public virtual void Pause(){

	}
    public virtual void SetTarget(Transform target, float margin, bool turn = true)
    {

    }
    public virtual void SetTarget(Vector3 target, float margin, bool turn = true)
    {

    }
			
	public virtual bool MoveCheckLine(Vector3 target){ return true; }
	public virtual bool MoveCheckPath(Vector3 target){ return true; }
	public virtual void SetMoveMargin(float margin){}
	public virtual bool isArrived(){ return true; }
}
