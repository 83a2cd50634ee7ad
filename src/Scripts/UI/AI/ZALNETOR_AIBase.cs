/*
 * Shared helper base for actor AI. It keeps serialized links to the navigation mover, the combo AI
 * and the child-related components, plus the AI settings asset. Its geometry helpers measure flat
 * distances and angles from this actor's transform, with Y ignored. The turn helpers pass a
 * ground-plane direction to Actor.Move. TurnTargetForCombo uses CalcDirDiff and a combo's angle
 * window to decide whether the actor already faces well enough or must keep turning. SearchActor
 * takes candidate lists from ActorManager and picks one living actor by HP ratio, distance or
 * random choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZALNETOR_AIBase : ActorComponentBase
{
	[SerializeField]
	protected ZALNETOR_NavMoveBase navMove;
	[SerializeField]
	protected ZALNETOR_ComboAI comboAI;
	[SerializeField]
	protected ZALNETOR_ChildrenManager childrenManager;
	[SerializeField]
	protected ZALNETOR_ChildActor childActorComponent;

	[SerializeField]
	protected AISettingData _AISetting = null;

    public AISettingData AISetting
    {
        get
        {
            return this._AISetting;
        }
    }

    public ZALNETOR_ComboAI ComboAI{
		get{return comboAI;}
	}

	/// <summary>
	/// 0.0fから1.0fのランダムな値を取得することができるフィールドです。
	/// </summary>
	/// <value>The random value.</value>
	public static float RandomValue { get {return Random.value;} }
	/// <summary>
	/// モデルのスケール値
	/// </summary>
	/// <value>The model scale.</value>
	protected float ModelScale{ get{return Actor.Status.BodyScale;} }
	/// <summary>
	/// AIがターゲットしている敵
	/// </summary>
	protected ZALNETOR_Actor targetEnemy;
	/// <summary>
	/// ターゲットを起きっていたら、そのターゲットをセットする。
	/// </summary>
	public ZALNETOR_Actor FollowTarget { get;set; }
	/// <summary>
	/// AIを無効にするフラグ
	/// </summary>
	public bool DisableAI { get;set; }
	/// <summary>
	/// 怯み動作を無効にするフラグ
	/// </summary>
	public bool DisableStagger { get;set; }
	/// <summary>
	/// ジェネレイト時に、出現した座標を保存しておく。
	/// ディフォルトの移動を無効にしてあるため。
	/// </summary>
	protected Vector3 generatedPos;

	/// <summary>
	/// 二乗計算を行います。
	/// </summary>
	/// <returns>The square.</returns>
	/// <param name="value">Value.</param>
	protected float CalcSq( float value ){ return value * value; }
	/// <summary>
	/// ターゲットとの距離を二乗で計算します。
	/// Y座標は無視します。
	/// ターゲットがいない時は-1f。
	/// </summary>
	/// <returns>The target dist sq.</returns>
	protected float CalcTargetDistSq()
	{
		// A real squared distance is never negative, so callers can tell this -1 sentinel apart
		// from a measured value.
		if (targetEnemy == null) 
		{
			return -1f;
		}

		Vector3 target = targetEnemy.MyTransform.position - MyTransform.position;
		// Zeroing Y keeps the distance horizontal. For example, a target 3 units ahead and 4 units
		// higher gives 9, not 25.
		target.y = 0;
		return target.sqrMagnitude;
	}
	/// <summary>
	/// ジェネレイト時に、出現した座標と現在の座標を二乗で計算します。
	/// Y座標は無視します。
	/// </summary>
	/// <returns>The target dist sq.</returns>
	protected float CalcBasePosDistSq()
	{
		// The result is the squared ground-plane drift from generatedPos, so compare it against a
		// squared limit.
		Vector3 basePos = generatedPos - MyTransform.position;
		basePos.y = 0;
		return basePos.sqrMagnitude;
	}
	/// <summary>
	/// ターゲットに向けた角度を計算します。
	/// 左が-180f、右が180f
	/// </summary>
	/// <returns>The dir diff.</returns>
	/// <param name="target">Target.</param>
	protected float CalcDirDiff( Vector3 _target )
	{
		Vector3 target = _target - MyTransform.position;
		target.y = 0;
		target.Normalize();

		// Vector3.Angle is unsigned, from 0 to 180, and the cross product below supplies the sign.
		float angle = Vector3.Angle ( MyTransform.forward, target );

		// With forward along +Z and a target along +X, the cross product's Y is positive, so the
		// result is -90. Targets on that side come out negative and targets on the other side come
		// out positive.
		angle = (Vector3.Cross ( MyTransform.forward, target ).y > 0f) ? -angle : angle;

		return angle;
	}

    protected float CalcFromTargetDir(Transform target)
    {
        // The vector runs from the target to this actor, flattened and normalized, and is compared
        // with the target's forward. 0 degrees means this actor stands straight in front of the
        // target, and 180 means directly behind it. The result is unsigned.
        Vector3 refTargetToEnemyVec = this.MyTransform.position - target.position;
        refTargetToEnemyVec.y = 0;
        refTargetToEnemyVec.Normalize();

        // ① 内積を求める
        float dot = Vector3.Dot(refTargetToEnemyVec, target.forward);
        // ② 内積から角度を求める
        float angle = Mathf.Acos(dot) * Mathf.Rad2Deg;
        return angle;
    }

	protected float CalcDir( Vector3 basepos, Vector3 target )
	{
		Vector3 _target = target - basepos;
		_target.y = 0;
		_target.Normalize();
		
		// Atan2(x, z) gives a world heading with 0 along +Z and positive values toward +X. A
		// target due +X returns 90, and one due -Z returns 180.
		return Mathf.Atan2 (_target.x, _target.z) * Mathf.Rad2Deg;
	}


	protected void TurnTarget( Vector3 target )
	{
		Vector3 dir = target - MyTransform.position;
		// Y is zeroed so the direction handed to Actor.Move.Turn stays on the ground plane.
		dir.y = 0;

		Actor.Move.Turn( dir );
	}

	protected void TurnStop()
	{
		Actor.Move.TurnStop ();
	}

	/// <summary>
	/// コンボで指定されているターゲットの方を向ける。
	/// 向いている時はtureを返却
	/// </summary>
	/// <returns><c>true</c> if this instance turn target the specified _combo _target; otherwise, <c>false</c>.</returns>
	/// <param name="_combo">Combo.</param>
	/// <param name="_target">Target.</param>
	protected bool TurnTargetForCombo( AIComboSetting _combo, Vector3 _target )
	{
		// Combos with UseInsideLimits skip the facing check and count as already facing.
		if ( _combo.UseInsideLimits == true )
			return true;

		float diff = CalcDirDiff ( _target );
		// In the Both case the window is symmetric: |diff| must lie between UseAngleMin and
		// UseAngleMax. A negative limit disables that bound.
		if (_combo.UseSide == AIActionUseSide.Both) 
		{
			if ( _combo.UseAngleMin >= 0f && Mathf.Abs( diff ) < _combo.UseAngleMin )
			{
				Vector3 forward = _target - MyTransform.position;
				forward.y = 0;
				forward.Normalize();
				Vector3 dir;

				// When the target is too near straight ahead, the actor turns to a heading offset
				// by the window's midpoint, or 180 when there is no max. Once the actor faces that
				// heading, the target sits at the midpoint on the side it already lies. For
				// example, min 30 and max 90 give a 60-degree offset.
				float angle = (_combo.UseAngleMax < 0f) ? 180f : _combo.UseAngleMin + (_combo.UseAngleMax - _combo.UseAngleMin) * 0.5f;
				if ( diff < 0f ) {
					dir = Quaternion.Euler( 0f, -angle, 0f ) * forward;
				} else {
					dir = Quaternion.Euler( 0f, angle, 0f ) * forward;
				}
				dir = dir + MyTransform.position;

				TurnTarget( dir );
				return false;
			}

			// Inside the window, or with no max set, the method returns true. Otherwise it turns
			// straight at the target and reaches the false return at the end.
			if (_combo.UseAngleMax < 0f || Mathf.Abs(diff) <= _combo.UseAngleMax)
				return true;

			TurnTarget( _target );
		} 
		else if (_combo.UseSide == AIActionUseSide.Left) 
		{
			// Left accepts a diff between -UseAngleMax and -UseAngleMin. Outside that range, the
			// heading is the target direction rotated by -angle. Once the actor faces it, the
			// target's diff equals -angle, which is the window's midpoint.
			if ( (_combo.UseAngleMin < 0f || diff <= -_combo.UseAngleMin) && (_combo.UseAngleMax < 0f || diff >= -_combo.UseAngleMax) )
				return true;

			Vector3 forward = _target - MyTransform.position;
			forward.y = 0;
			forward.Normalize();
			
			float angle = (_combo.UseAngleMax < 0f) ? 180f : _combo.UseAngleMin + (_combo.UseAngleMax - _combo.UseAngleMin) * 0.5f;
			Vector3 dir = Quaternion.Euler( 0f, -angle, 0f ) * forward;
			dir = dir + MyTransform.position;

			TurnTarget( dir );

			return false;
		} 
		else if (_combo.UseSide == AIActionUseSide.Right) 
		{
			// Right mirrors Left, accepting a positive diff between UseAngleMin and UseAngleMax
			// and using a heading rotated by +angle, which leaves the target at diff +angle.
			if ( (_combo.UseAngleMin < 0f || diff >= _combo.UseAngleMin) && (_combo.UseAngleMax < 0f || diff <= _combo.UseAngleMax) )
				return true;

			Vector3 forward = _target - MyTransform.position;
			forward.y = 0;
			forward.Normalize();
			
			float angle = (_combo.UseAngleMax < 0f) ? 180f : _combo.UseAngleMin + (_combo.UseAngleMax - _combo.UseAngleMin) * 0.5f;
			Vector3 dir = Quaternion.Euler( 0f, angle, 0f ) * forward;
			dir = dir + MyTransform.position;
			
			TurnTarget( dir );
			return false;
		}

		return false;
	}

	/// <summary>
	/// ターゲットを見つけられるかどうかを調べる。
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="range">Range.</param>
	/// <param name="angle">Angle.</param>
	protected bool CheckFind( Vector3 target, float range, float angle )
	{
		Vector3 vec = target - MyTransform.position;
		vec.y = 0;
		// The range is compared squared to avoid a square root, and a negative range or angle
		// disables that test. The angle is the full cone width, so 90 accepts targets within 45
		// degrees either side.
		if ( (range < 0f || vec.sqrMagnitude <= (range*range)) )
		{
			if (angle < 0f || Mathf.Abs( CalcDirDiff( target ) ) <= (angle * 0.5f))
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// AIのモード切り替えにチェックされる条件。
	/// </summary>
	/// <param name="_op">演算子.</param>
	/// <param name="_param0">Parameter0.</param>
	/// <param name="_param1">Parameter1.</param>
	protected bool CompareParam(AIModeChangeOperator _op, float _param0, float _param1)
	{
		// Any operator value not handled in this switch yields false.
		switch (_op) {
		case AIModeChangeOperator.Greater:
			if (_param0 > _param1)
				return true;
			break;
		case AIModeChangeOperator.GreaterEqual: 
			if (_param0 >= _param1)
				return true;
			break;
		case AIModeChangeOperator.LessEqual:
			if (_param0 <= _param1)
				return true;
			break;
		case AIModeChangeOperator.Less:
			if (_param0 < _param1)
				return true;
			break;
		}
		
		return false;
	}

	protected enum SearchCondition{
		Near,						// 近い
		Far,						// 遠い
		LowHP,						// HPが少ない
		HighHP,						// HPが多い
		Random							// ランダム
	}
	/// <summary>
	/// 指定タイプのアクターを検索します。
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_cond">Cond.</param>
	/// <param name="max_dist">Max distance.</param>
	protected ZALNETOR_Actor SearchActor (ActorType _type, SearchCondition _cond, float max_dist = 15f)
	{
		List<ZALNETOR_Actor> list;
		// PLAYER searches also include CO_OP actors, so both lists are copied into one new list.
		if(_type == ActorType.PLAYER)
		{
			list = new List<ZALNETOR_Actor>();
			
			List<ZALNETOR_Actor> players = ActorManager.GetActorList(ActorType.PLAYER);
			foreach (ZALNETOR_Actor actor in players) {
				list.Add (actor);
			}
			players = ActorManager.GetActorList(ActorType.CO_OP);
			foreach (ZALNETOR_Actor actor in players) {
				list.Add (actor);
			}
		}
		else
		{
			list = ActorManager.GetActorList (_type);
		}
		
		ZALNETOR_Actor ret = null;
		//条件に合うターゲットを選択
		switch (_cond) {
		case SearchCondition.HighHP:
		{
			// The search starts below any real ratio so the first living actor is taken. Ties keep
			// the earlier actor because the comparison is strict.
			float HPRatio = -1f;
			
			foreach (ZALNETOR_Actor actor in list) 
			{
				if ( actor.Status.IsAlive == false ) continue;
				
				float ratio = actor.Status.HP / actor.Status.MaxHP;
				if ( ratio > HPRatio ) 
				{
					HPRatio = ratio;
					ret = actor;
				}
			}
			break;
		}
		case SearchCondition.LowHP:
		{
			// The search starts at 2, above any ratio no greater than 1, so the first living actor
			// is taken initially.
			float HPRatio = 2f;
			
			foreach (ZALNETOR_Actor actor in list) 
			{
				if ( actor.Status.IsAlive == false ) continue;
				
				float ratio = actor.Status.HP / actor.Status.MaxHP;
				if ( ratio < HPRatio ) 
				{
					HPRatio = ratio;
					ret = actor;
				}
			}
			break;
		}
		case SearchCondition.Near:
		{
			float dist = Mathf.Infinity;
			
			foreach (ZALNETOR_Actor actor in list) 
			{
				if(actor == null) continue;
				if(actor.gameObject == gameObject) continue;
				if ( actor.Status.IsAlive == false ) continue;
				
				// Squared 3D distance is enough for ordering and, unlike the flat helpers above,
				// includes height.
				float _dist = Vector3.SqrMagnitude( MyTransform.position - actor.MyTransform.position );
				if ( _dist < dist ) 
				{
					dist = _dist;
					ret = actor;
				}
			}
			break;
		}
		case SearchCondition.Far:
		{
			float dist = -1f;
			
			foreach (ZALNETOR_Actor actor in list) 
			{
				if(actor.gameObject == gameObject) continue; 
				if ( actor.Status.IsAlive == false ) continue;
				
				float _dist = Vector3.SqrMagnitude( MyTransform.position - actor.MyTransform.position );
				if ( _dist > dist ) 
				{
					dist = _dist;
					ret = actor;
				}
			}
			break;
		}
		case SearchCondition.Random:
		{
			List<ZALNETOR_Actor> ActList = new List<ZALNETOR_Actor>();
			foreach (ZALNETOR_Actor actor in list) 
			{
				if(actor.gameObject == gameObject) continue; 
				if ( actor.Status.IsAlive == false ) continue;
				
				float _dist = Vector3.SqrMagnitude( MyTransform.position - actor.MyTransform.position );
				// Only Random applies max_dist. The default of 15 keeps actors within squared
				// distance 225.
				if ( _dist <= max_dist * max_dist ) 
				{
					ActList.Add (actor);
				}
			}
			
			// Random.Range with int bounds excludes the upper bound, so any index from 0 to
			// Count-1 can be picked. A single candidate is taken directly, and with none the
			// result stays null.
			if(ActList.Count >= 2)
			{
				int ranNo = Random.Range(0, ActList.Count);
				ret = ActList[ranNo];
			}
			else if(ActList.Count > 0)
			{
				ret = ActList[0];
			}
			break;
		}
		}
		
		// The result is null when no candidate qualifies, including when the list is empty.
		return ret;
	}
}
