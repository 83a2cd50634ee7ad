/*
 * Drives one bullet hitbox. Do copies the attack and hit data, sets the lifetime and knockback,
 * and adds a trigger collider. Start records the owning actor and enables the Update countdown,
 * which destroys the bullet when its lifetime runs out. OnTriggerEnter reads the data that Do
 * stored, so Do must run before any trigger contact. On a valid hit it plays the effect and sound,
 * tells the attacker's AI, and may destroy the bullet.
 */
using UnityEngine;

public class ZALNETOR_BulletHit : ZALNETOR_HitBase
{
    Vector3 StartPos;

    protected override void Start ()
	{
		// With no actor, Initialized stays false, so Update never counts down and the bullet is
		// never destroyed by its lifetime.
		if ( Actor == null )
		{
			Debug.LogError("【"+gameObject.name+"】component is null");
            return;
		}

        StartPos = Actor.MyTransform.position;

        Initialized = true;
    }

    protected override void Update ()
	{
        if (!Initialized)
        {
            return;
        }

        // Only a positive lifetime expires. A value of zero or less set by Do leaves the bullet
        // alive until a hit or some other call destroys it.
        if ( LifeTime > 0.0f )
        {
            LifeTime -= Time.deltaTime;
            if ( LifeTime <= 0.0f )
            {
                ActorManager.DestroyActor(Actor);
            }
        }
	}

    public override void Do( ZALNETOR_Actor _attacker, AttackData _atkData, HitData _data )
    {
        AttackerActor = _attacker;
        CurrentHitData = _data;
        AtkData = _atkData;

        // The Majin entry is taken from the attacker's currently selected slot index.
        if (AttackerActor != null && AttackerActor.Status.MajinSlot != null)
        {
            MajinData = AttackerActor.Status.MajinSlot[AttackerActor.Status.SlotIndex];
        }

        LifeTime = _data.LifeTime;

        // 吹き飛ばし
        if (_data.KnockBack < 0.0f)
        {
            KnockbackPower = _data.KnockBack;
            BlowAwayAttack = true;
        }
        else
        {
            KnockbackPower = _data.KnockBack;
            BlowAwayAttack = false;
        }

        // あたり判定の設定を行う
        if ((AttackerActor != null) && ((AttackerActor.MyGameObject.layer & ((1 << 2) | (1 << 4))) == ((1 << 2) | (1 << 4))))	// パーツの場合
        {
            return;
        }
        switch (_data.TypeOfCollider)
        {
            // BOX adds nothing here, so the bullet relies on a collider it already has.
            case ColliderType.BOX:
                break;
            case ColliderType.SPHERE:
                {
                    SphereCollider collider = Actor.gameObject.AddComponent<SphereCollider>();

                    collider.radius = _data.Radius;
                    collider.center = _data.Center;
                    collider.isTrigger = true;
                }
                break;
            case ColliderType.CAPSULE:
                {
                    CapsuleCollider collider = Actor.gameObject.AddComponent<CapsuleCollider>();

                    collider.radius = _data.Radius;
                    collider.height = _data.Height;
                    collider.center = _data.Center;
                    collider.direction = _data.ColliderDirection;
                    collider.isTrigger = true;
                }
                break;
        }
        
    }

    protected override void OnTriggerEnter(Collider _collider)
    {
        // Player attacks hit Enemy or EnemyParts objects, and enemy attacks hit Player objects.
        // Every other pairing is ignored.
        if ( (tag == "PlayerAttack" && (_collider.tag == "Enemy" || _collider.tag == "EnemyParts" ) )
            || (tag == "EnemyAttack" && _collider.tag == "Player") )
        {
            ZALNETOR_Actor col_actor = _collider.gameObject.GetComponent<ZALNETOR_Actor>();
            // A target that is evading avoids the hit, unless it has the CHIKUWA or FREEZING
            // ailment.
            if (null != col_actor && col_actor.Status.IsAvoid 
             && !col_actor.Status.IsStatusAilment(StatusAilment.CHIKUWA)
             && !col_actor.Status.IsStatusAilment(StatusAilment.FREEZING))
            {
                return;
            }
            ZALNETOR_Actor hit_actor = transform.GetComponent<ZALNETOR_Actor>();
            ZALNETOR_HitBase oppoent_hit = hit_actor.Hit;
            Vector3 hitpos = _collider.transform.position;

            //エフェクト表示
            CapsuleCollider cap_col = _collider as CapsuleCollider;
            if (cap_col)
            {
                // The capsule's local center is added unrotated to the target's world position.
                hitpos += cap_col.center;
            }
            EffectNo effectNo;
            int effectIndex = -1;
            // Effect may be a number or an enum name. Enum.Parse throws on an unknown name.
            if (!string.IsNullOrEmpty(CurrentHitData.Effect))
            {
                if (int.TryParse(CurrentHitData.Effect, out effectIndex))
                {
                    effectNo = (EffectNo)effectIndex;
                }
                else
                {
                    effectNo = (EffectNo)System.Enum.Parse(typeof(EffectNo), CurrentHitData.Effect);
                }

                string effectLayer = (effectNo == EffectNo.danger_icon) ? "EFFECT2" : "GAME3D";
                if (!string.IsNullOrEmpty(CurrentHitData.EffectLayer))
                {
                    effectLayer = CurrentHitData.EffectLayer;
                }
                // This range check drops NONE, COUNT and any numeric index outside the enum. SE
                // indices get no such check.
                if (EffectNo.NONE < effectNo && effectNo < EffectNo.COUNT)
                {
                    EffectManager.Create(effectNo, hitpos, effectLayer, false);
                }
            }

            // SEの再生
            SeNo seNo;
            int seIndex = -1;
            if (string.IsNullOrEmpty(CurrentHitData.SE))
            {
                seNo = SeNo.NONE;
            }
            else if (int.TryParse(CurrentHitData.SE, out seIndex))
            {
                seNo = (SeNo)seIndex;
            }
            else
            {
                seNo = (SeNo)System.Enum.Parse(typeof(SeNo), CurrentHitData.SE);
            }

            if (seNo != SeNo.NONE)
            {
                SoundManager.PlaySEWithSeNo(seNo, 0.0f, 1.0f, false);
            }

            if (oppoent_hit.AttackerActor != null && oppoent_hit.AttackerActor.AI)
            {
                // The actor on this bullet supplies the hit component whose attacker AI gets the
                // HitAttack message.
                oppoent_hit.AttackerActor.AI.SendMessage("HitAttack");
            }

            switch (CurrentHitData.TypeOfBullet)
            {
                case BulletType.RANGED:
					// A non-penetrating ranged bullet is destroyed at its first valid hit. Other
					// bullet types live on until their lifetime ends.
					if (!CurrentHitData.IsPenetration) {
						ActorManager.DestroyActor (Actor);
					}
                    break;
            }
        }
        
        return;
    }
}
