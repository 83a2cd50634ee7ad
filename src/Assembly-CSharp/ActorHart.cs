/*
 * Heart pickup that pops straight up, spins, then homes on a target and heals the player on
 * arrival. Create spawns it through EffectManager and hands it the target, and Start fixes its
 * timings. Update steps through SLEEP, SCATTER and COLLECT. On reaching the target it plays a
 * sound and effect, destroys itself and, if the player is alive, restores HP and shows the amount
 * as a heal popup.
 */
using UnityEngine;

public class ActorHart : MonoBehaviourBase
{
	private enum HartState
	{
		NONE,
		SLEEP,
		SCATTER,
		COLLECT
	}

	private const float HEAL_RATE = 0.2f;

	private const float HorizontalVelocity = 0f;

	private const float VerticalVelocity = 15f;

	private const float RotationSpeedY = 500f;

	private const float CollectRotationSpeedY = 1440f;

	private const float CollectTimeMin = 0.8f;

	private const float CollectTimeMax = 1.2f;

	private const float AddSpeed = 3f;

	private const float MaxSpeed = 12f;

	private const float Drag = 3f;

	private const float AppearDelayMax = 0f;

	private ActorHart.HartState State;

	private Transform TargetTransform;

	private float Timer;

	private float Speed;

	private float CollectTime = 0.2f;

	private float SleepTime;

	public static void Create(Vector3 _pos, Transform _target)
	{
		GameObject gameObject = EffectManager.Create(EffectNo.Hart, GameManager.worldTrans, _pos, Quaternion.identity, "GAME3D", false);
		if (gameObject == null)
		{
			return;
		}
		ActorHart component = gameObject.GetComponent<ActorHart>();
		component.MyTransform.parent = GameManager.worldTrans;
		component.MyTransform.localPosition = _pos;
		component.MyTransform.eulerAngles = new Vector3(0f, 360f * Random.value, 0f);
		component.rigidbody.drag = 3f;
		component.TargetTransform = _target;
	}

	private void Start()
	{
		// The collect delay is random between 0.8 and 1.2 s; with SleepTime at 0 the upward launch
		// happens on the first Update.
		this.CollectTime = 0.8f + (1.2f - 0.8f) * Random.value;
		this.State = ActorHart.HartState.SLEEP;
		this.SleepTime = 0f;
	}

	private void Update()
	{
		this.Timer += Time.deltaTime;
		switch (this.State)
		{
		case ActorHart.HartState.SLEEP:
			if (this.SleepTime <= this.Timer)
			{
				this.State = ActorHart.HartState.SCATTER;
				// The horizontal part is scaled by 0, so the launch is a pure upward velocity
				// change of 15.
				Vector2 vector = Random.insideUnitSphere * 0f;
				Vector3 force = new Vector3(vector.x, 15f, vector.y);
				base.rigidbody.AddForce(force, ForceMode.VelocityChange);
			}
			break;
		case ActorHart.HartState.SCATTER:
			if (this.Timer >= this.CollectTime + this.SleepTime)
			{
				base.rigidbody.isKinematic = true;
				this.State = ActorHart.HartState.COLLECT;
			}
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 500f * Time.deltaTime, 0f);
			break;
		case ActorHart.HartState.COLLECT:
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 1440f * Time.deltaTime, 0f);
			// Speed rises by 3 per second to a cap of 12 and is the per-frame step toward the
			// target.
			this.Speed += Time.deltaTime * 3f;
			if (this.Speed > 12f)
			{
				this.Speed = 12f;
			}
			{
				Vector3 position = this.TargetTransform.position;
				position.y += 1.5f;
				Vector3 vector2 = position - this.MyTransform.position;
				float num = Vector3.Magnitude(vector2);
				if (num > 0f)
				{
					vector2 /= num;
				}
				if (num < this.Speed)
				{
					SoundManager.PlaySEWithSeNo(SeNo.QuestMap, 0f, 1f, false);
					EffectManager.Create(EffectNo.ef_get_heart, this.MyTransform.position, "GAME3D", false);
					base.rigidbody.MovePosition(position);
					// Destroy takes effect after this frame, so the heal below still runs; setting
					// NONE makes the switch match no case if Update is called again.
					Object.Destroy(base.gameObject);
					this.State = ActorHart.HartState.NONE;
					if (GameManager.PlayerActor.Status.IsAlive)
					{
						// Heals 20% of max HP, truncated, with a minimum of 1. Example: MaxHP 47
						// gives 9; MaxHP 4 gives 0.8, which truncates to 0 and is raised to 1.
						int num2 = (int)((float)GameManager.PlayerActor.Status.MaxHP * 0.2f);
						if (num2 < 1)
						{
							num2 = 1;
						}
						GameManager.PlayerActor.Status.AddHP(num2);
						ActorDamagePopup.Create(GameManager.PlayerActor.MyTransform.position, num2, Defines.DamagaColorHeal);
					}
				}
				else
				{
					Vector3 position2 = this.MyTransform.position + vector2 * this.Speed;
					base.rigidbody.MovePosition(position2);
				}
			}
			break;
		}
	}
}
