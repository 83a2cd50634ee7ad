/*
 * Configures and runs the hit part of a stick-type bullet. Do stores the attacker, attack and hit
 * data, sends the actor toward the attacker's lock-on target and adds a trigger collider. Update
 * then counts down the lifetime. OnTriggerEnter filters contacts by tag, plays the effect and
 * sound, tells the attacker's AI and removes non-penetrating ranged bullets. If Start finds no
 * Actor, Initialized stays false and Update does nothing.
 */
using UnityEngine;

public class ZALNETOR_StickBulletHit : ZALNETOR_HitBase {

    protected override void Start() {
		if(Actor == null) {
			Debug.LogError("【" + gameObject.name + "】component is null");
			return;
		}
		Initialized = true;
	}

	protected override void Update() {
		if(!Initialized) {
			return;
		}

		// A LifeTime of zero or below never expires here; for example, 1.5 ticks down by deltaTime
		// and destroys the actor on the frame it reaches 0.
		if(LifeTime > 0.0f) {
			LifeTime -= Time.deltaTime;
			if(LifeTime <= 0.0f) {
				ActorManager.DestroyActor(Actor);
			}
		}
	}

	public override void Do(ZALNETOR_Actor _attackerActor, AttackData _atkData, HitData _data) {
		AttackerActor = _attackerActor;
		CurrentHitData = _data;
		AtkData = _atkData;

		if(AttackerActor != null && AttackerActor.Status.MajinSlot != null) {
			MajinData = AttackerActor.Status.MajinSlot[AttackerActor.Status.SlotIndex];

			if(AttackerActor.LockOn.Target == null) {
				Actor.Move.Do(null);
			} else {
				Actor.Move.Do(AttackerActor.LockOn.Target.MyTransform);
			}
		}

		LifeTime = _data.LifeTime;
		// Both branches keep the signed value in KnockbackPower; only a negative value marks the
		// attack as blow-away.
		if(_data.KnockBack < 0) {
			KnockbackPower = _data.KnockBack;
			BlowAwayAttack = true;
		} else {
			KnockbackPower = _data.KnockBack;
			BlowAwayAttack = false;
        }

        // BOX adds no collider here. Sphere and capsule colliders are added as triggers so that
        // contacts arrive through OnTriggerEnter.
        switch(_data.TypeOfCollider) {
        case ColliderType.BOX:
            break;
        case ColliderType.SPHERE:
                SphereCollider sphereColllider = Actor.gameObject.AddComponent<SphereCollider>();
				sphereColllider.radius = _data.Radius;
                sphereColllider.center = _data.Center;
				sphereColllider.isTrigger = true;
                break;
        case ColliderType.CAPSULE:
                CapsuleCollider capsuleColllider = Actor.gameObject.AddComponent<CapsuleCollider>();
				capsuleColllider.radius = _data.Radius;
				capsuleColllider.height = _data.Height;
                capsuleColllider.center = _data.Center;
                capsuleColllider.direction = _data.ColliderDirection;
                capsuleColllider.isTrigger = true;
                break;
        }
    }

	protected override void OnTriggerEnter(Collider _collider) {
		// Only player attacks touching enemies or enemy parts, or enemy attacks touching the
		// player, are handled.
		if((tag == "PlayerAttack" && (_collider.tag == "Enemy" || _collider.tag == "EnemyParts")) ||
			(tag == "EnemyAttack" && _collider.tag == "Player")) {

			ZALNETOR_Actor zalnetorActor = _collider.gameObject.GetComponent<ZALNETOR_Actor>();
			// A dodging target ignores the hit unless it has the CHIKUWA or FREEZING ailment.
			if(zalnetorActor != null && zalnetorActor.Status.IsAvoid &&
                !zalnetorActor.Status.IsStatusAilment(StatusAilment.CHIKUWA) && !zalnetorActor.Status.IsStatusAilment(StatusAilment.FREEZING)) {
				return;
			}

			ZALNETOR_Actor attactorActor = transform.GetComponent<ZALNETOR_Actor>();
			ZALNETOR_HitBase attackBehavior = attactorActor.Hit;

            Vector3 hitPos = _collider.transform.position;
            CapsuleCollider collider = _collider as CapsuleCollider;
            if (collider != null) {
                hitPos += collider.center;
            }
            EffectNo effectNo;
			int tempEffectNo = -1;
			// Effect may be a number or an enum name; Enum.Parse throws on a name it does not
			// know.
			if(int.TryParse(CurrentHitData.Effect, out tempEffectNo)) {
				effectNo = (EffectNo)tempEffectNo;
			} else {
				effectNo = (EffectNo)System.Enum.Parse(typeof(EffectNo), CurrentHitData.Effect);
			}

            string layer = (effectNo == EffectNo.danger_icon) ? "EFFECT2" : "GAME3D";
            if (!string.IsNullOrEmpty(CurrentHitData.EffectLayer))
            {
                layer = CurrentHitData.EffectLayer;
            }

			// Only values from 0 to 136 create an effect.
			if(-1 < (int)effectNo && (int)effectNo < 137) {
	            EffectManager.Create(effectNo, hitPos, layer, false);
			}

			SeNo seNo;
			int tempSeNo = -1;
			// An empty SE string means no sound.
			if(string.IsNullOrEmpty(CurrentHitData.SE)) {
				seNo = SeNo.NONE;
			} else if(int.TryParse(CurrentHitData.SE, out tempSeNo)) {
				seNo = (SeNo)tempSeNo;
			} else {
				seNo = (SeNo)System.Enum.Parse(typeof(SeNo), CurrentHitData.SE);
			}
			if(seNo != SeNo.NONE) {
	            SoundManager.PlaySEWithSeNo(seNo, 0.0f, 1.0f, false);
			}

            if(attackBehavior.AttackerActor != null && attackBehavior.AttackerActor.AI != null) {
                attackBehavior.AttackerActor.AI.SendMessage("HitAttack");
            }

			// Ranged bullets without penetration are destroyed on their first handled hit;
			// penetrating ones keep flying until their lifetime runs out.
			if(CurrentHitData.TypeOfBullet == BulletType.RANGED) {
                //貫通ではない場合は、消滅する
                if (CurrentHitData.IsPenetration == false)
                {
                    ActorManager.DestroyActor(Actor);
                }
            }
        }
	}
}
