using UnityEngine;

/// <summary>
/// Base for hit objects. State is publicly read-only and set through the protected setters by
/// subclasses, normally from Do.
/// </summary>
public class ZALNETOR_HitBase : ActorComponentBase
{
    /// <summary>
    /// 生存時間。
    /// 指定時間になったらデストロイ。
    /// </summary>
    protected float LifeTime = 0f;
    /// <summary>
    /// 与える攻撃数値
    /// </summary>
    protected float _Attack;
    /// <summary>
    /// 現在の攻撃アニメーションの情報
    /// </summary>
    protected HitData _CurrentHitData;
    /// <summary>
    /// 攻撃一個分のぶっ飛ばし力。
    /// </summary>
    protected float _KnockbackPower = 0f;
    /// <summary>
    /// 吹き飛ばし攻撃かどうか
    /// </summary>
    protected bool _blowAwayAttack = false;

    /// <summary>
    /// 攻撃したアクター
    /// </summary>
    protected ZALNETOR_Actor _AttackerActor = null;

    /// <summary>
    /// 攻撃情報がすべて入っている。
    /// </summary>
    protected AttackData _AtkData = null;

	/// <summary>
	/// データ
	/// </summary>

	protected Majin _MajinData = null;


    /// <summary>
    /// 攻撃の対象となったアクター
    /// </summary>
    protected ZALNETOR_Actor _TargetActor = null;

    #region プロパティ
    public HitData CurrentHitData
    {
        get { return _CurrentHitData; }
        protected set { _CurrentHitData = value; }
    }
    public float KnockbackPower
    {
        get { return _KnockbackPower; }
        protected set { _KnockbackPower = value; }
    }
    public bool BlowAwayAttack
    {
        get { return _blowAwayAttack; }
        protected set { _blowAwayAttack = value; }
    }

    public ZALNETOR_Actor AttackerActor
    {
        get { return _AttackerActor; }
        protected set { _AttackerActor = value; }
    }
    /// <summary>
    /// 攻撃情報が入ったクラス。
    /// </summary>
    /// <value>The atk data.</value>
    public AttackData AtkData
    {
        get { return _AtkData; }
        protected set { _AtkData = value; }
    }

	/// <summary>
	/// マジンのデータ情報
	/// </summary>
	/// <value>The majin data.</value>
	public Majin MajinData
	{
		get { return _MajinData; }
		protected set { _MajinData = value; }
	}

    /// <summary>
    /// 攻撃の対象となったアクター
    /// </summary>
    /// <value>The target actor.</value>
    public ZALNETOR_Actor TargetActor
    {
        get { return _TargetActor; }
        protected set { _TargetActor = value; }
    }
    #endregion

    /// <summary>
    /// Receives the attacker, the full attack data and the data of the hit currently playing. The
    /// base version does nothing.
    /// </summary>
    public virtual void Do(ZALNETOR_Actor _attackerActor, AttackData _atkData,HitData _data)
    {

    }

    protected virtual void OnTriggerEnter(Collider _collider)
    {
    }

    /// <summary>
    /// Private, so subclasses cannot override it. Unity still calls it as a message.
    /// </summary>
    void OnTriggerStay(Collider _collider)
    {
    }
}
