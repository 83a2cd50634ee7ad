/*
 * Holds the settings of one attack's hit as Unity-serialized private fields behind read/write
 * properties: power, speed, bullet and collider type, timing, collider shape, effect and sound
 * names, and the status ailment to give. Most properties pass values straight through. BulletNum
 * and Rotation derive what they return, and the Inspector edits the raw fields directly.
 */
using UnityEngine;

//ヒットデータ

[System.Serializable] 
public class HitData{
	[SerializeField] private float _Power;	//攻撃力
	[SerializeField] private float _Speed;		//速度
	[SerializeField] private BulletType _TypeOfBullet;	//弾の種類
	[SerializeField] private ColliderType _TypeOfCollider;	//当たり判定の種類
	[SerializeField] private ActorName _ActorName;		//キャラ名
	[SerializeField] private bool _IsPenetration;		//貫通の有無
	[SerializeField] private bool _Inescapable;			//回避の可否
	[SerializeField] private float _LifeTime;		//生存時間
	[SerializeField] private float _DelayTime;		//遅延スタート
	[SerializeField] private float _KnockBack;	//ヒットモーションをさせる割合
	/// <summary>
	/// Read through BulletNum, which can override this stored count depending on the bullet type.
	/// </summary>
	[SerializeField] private int _BulletNum;		//打ち出す弾の数
	[SerializeField] private Vector3 _Position;		//ワールド座標
	/// <summary>
	/// Kept as Euler angles in degrees so it serializes as a plain Vector3; the Rotation property
	/// converts it to and from a Quaternion.
	/// </summary>
	[SerializeField] private Vector3 _Rotation;		//回転
	[SerializeField] private Vector3 _Center;		//当たり判定の中心（ローカル座標）
	[SerializeField] private float _Direction;		//当たり判定の向き
	[SerializeField] private float _Radius;			//当たり判定の半径
	[SerializeField] private float _Height;		//当たり判定の高さ
	[SerializeField] private int _ColliderDirection;	//当たり判定の方向
	[SerializeField] private string _Effect;		//エフェクトの名前
	[SerializeField] private string _EffectLayer;	//エフェクトの使用レイヤー
	[SerializeField] private string _SE;			//SEの名前
	[SerializeField] private StatusAilment _GiveStatusAilment; // 付与する状態
	
	
	//プロパティ実装
	public float Power{
		get{ return _Power;}
		set{ _Power = value;}
	}
	public BulletType TypeOfBullet{
		get{ return _TypeOfBullet;}
		set{_TypeOfBullet = value;}
	}
	public ColliderType TypeOfCollider{
		get{ return _TypeOfCollider;}
		set{ _TypeOfCollider = value;}
	}
	public ActorName ActorName{
		get{ return _ActorName;}
		set{ _ActorName = value;}
	}
	public bool IsPenetration{
		get { return _IsPenetration; }
		set{ _IsPenetration = value;}
	}
	public bool Inescapable{
		get{ return _Inescapable;}
		set{ _Inescapable = value;}
	}
	public float LifeTime{
		get{ return _LifeTime;}
		set{ _LifeTime = value;}
	}
	public float DelayTime{
		get{ return _DelayTime;}
		set{ _DelayTime = value;}
	}
	public float KnockBack{
		get{ return _KnockBack;}
		set{ _KnockBack = value;}
	}
	public float Speed{
		get { return _Speed;}
		set{ _Speed = value;}
	}
	public int BulletNum{
		// A SINGLE bullet type ignores the stored count and returns 1. For example, _BulletNum 5
		// with SINGLE yields 1; any other type returns _BulletNum as set.
		get{ if(TypeOfBullet == BulletType.SINGLE) return 1; else return _BulletNum;}
		// The setter stores the count whatever the bullet type, so switching away from SINGLE
		// later exposes the last value set.
		set{ _BulletNum = value;}
	}
	public Vector3 Position{
		get{ return _Position;}
		set{ _Position = value;}
	}
	
	public Quaternion Rotation{
		get{ return Quaternion.Euler(_Rotation);}
		// eulerAngles gives each component in the range 0 to 360. Setting a rotation built from
		// (-90,0,0) stores (270,0,0), which describes the same orientation.
		set{ _Rotation = value.eulerAngles;}
	}
	
	public Vector3 Center{
		get{ return _Center;}
		set{ _Center = value;}
	}
	public float Direction{
		get{ return _Direction;}
		set{ _Direction = value;}
	}
	public float Radius{
		get{ return _Radius;}
		set{ _Radius = value;}
	}
	public float Height{
		get{ return _Height;}
		set{ _Height = value;}
	}
	public int ColliderDirection{
		get{ return _ColliderDirection;}
		set{ _ColliderDirection = value;}
	}
	public string Effect{
		get{ return _Effect;}
		set{ _Effect = value;}
	}
	public string EffectLayer{
		get { return _EffectLayer;}
		set{ _EffectLayer = value;}
	}
	public string SE{
		get{ return _SE;}
		set{ _SE = value;}		
	}
	
	public StatusAilment GiveStatusAilment{
		get { return _GiveStatusAilment; }
		set{ _GiveStatusAilment = value; }
	}
	
	/// <summary>
	/// Writes the same field as the Position setter.
	/// </summary>
	public void InitPosition(Vector3 vec){
		_Position = vec;
	}
}
