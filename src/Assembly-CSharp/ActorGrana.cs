/*
 * Pays out coins and shows them as pickups that burst from a source and fly to a target. The
 * public Create adds the whole value to GameManager at once, then spawns small, medium and large
 * pieces in counts set by the current combo. Each piece then runs its own Sleep, Scatter and
 * Collect sequence: it spins while falling under physics, then turns kinematic and homes on the
 * target. On arrival it plays a sound and removes itself on the next frame.
 */
using UnityEngine;

public class ActorGrana : MonoBehaviourBase
{
	private enum GranaState
	{
		Sleep,
		Scatter,
		Collect
	}

	private const float HorizontalVelocity = 12.5f;

	private const float VerticalVelocity = 4f;

	private const float RotationSpeedY = 360f;

	private const float CollectRotationSpeedY = 1440f;

	private const float CollectTimeMin = 0.5f;

	private const float CollectTimeMax = 1f;

	private const float AddSpeed = 3f;

	private const float MaxSpeed = 12f;

	private const float Drag = 3f;

	private const float AppearDelayMax = 0f;

	private const int ExchangeLimit = 8;

	private const int GranaValue_S = 1;

	private const int GranaValue_M = 5;

	private const int GranaValue_L = 30;

	[SerializeField]
	private GameObject modelObject;

	private ActorGrana.GranaState state;

	private Transform targetTransform;

	private float timer;

	private float speed;

	private float collectTime;

	private float sleepTime;

	private bool reserveDestroy;

	public static void Create(Transform _myTransform, Transform _target, int _val)
	{
		// Negative values are clamped to 0 before being credited; the coin total does not depend
		// on how many pieces spawn.
		int num = _val;
		if (num < 0)
		{
			num = 0;
		}
		GameManager.AddCoin(num);
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		// Combo tiers give small, medium and large counts of 5/3/1 below 5, 7/5/3 up to 9, 10/8/5
		// up to 14, 15/10/7 up to 19 and 10/10/15 from 20. Example: combo 12 spawns 10 small, 8
		// medium and 5 large pieces.
		if (GameManager.ComboNum < 5)
		{
			num4 = 5;
			num3 = 3;
			num2 = 1;
		}
		else if (5 <= GameManager.ComboNum && GameManager.ComboNum < 10)
		{
			num4 = 7;
			num3 = 5;
			num2 = 3;
		}
		else if (10 <= GameManager.ComboNum && GameManager.ComboNum < 15)
		{
			num4 = 10;
			num3 = 8;
			num2 = 5;
		}
		else if (15 <= GameManager.ComboNum && GameManager.ComboNum < 20)
		{
			num4 = 15;
			num3 = 10;
			num2 = 7;
		}
		else if (GameManager.ComboNum >= 20)
		{
			num4 = 10;
			num3 = 10;
			num2 = 15;
		}
		Vector3 position = _myTransform.position;
		position.y += 1.5f;
		for (int i = 0; i < num4; i++)
		{
			ActorGrana.Create(position, _target, EffectNo.grana_S, 1);
		}
		for (int j = 0; j < num3; j++)
		{
			ActorGrana.Create(position, _target, EffectNo.grana_M, 5);
		}
		for (int k = 0; k < num2; k++)
		{
			ActorGrana.Create(position, _target, EffectNo.grana_L, 30);
		}
	}

	/// <summary>
	/// Clones the prefab for the given effect directly rather than through EffectManager.Create,
	/// parents it to the world root and gives it a random yaw and a drag of 3; the prefab must
	/// carry an ActorGrana and a Rigidbody.
	/// </summary>
	private static void Create(Vector3 _pos, Transform _target, EffectNo _effect, int _value)
	{
		GameObject prfab = EffectManager.GetPrfab(_effect);
		GameObject gameObject = Object.Instantiate(prfab) as GameObject;
		if (gameObject == null)
		{
			return;
		}
		ActorGrana component = gameObject.GetComponent<ActorGrana>();
		component.MyTransform.parent = GameManager.worldTrans;
		component.MyTransform.localPosition = _pos;
		component.MyTransform.eulerAngles = new Vector3(0f, 360f * Random.value, 0f);
		component.rigidbody.drag = 3f;
		component.targetTransform = _target;
		component.sleepTime = Random.value * 0f;
	}

	private void Start()
	{
		// Each piece waits 0.5 to 1 s before homing, so pieces arrive staggered; the model stays
		// hidden until the scatter impulse.
		this.collectTime = 0.5f + 0.5f * Random.value;
		this.modelObject.SetActive(false);
	}

	private void Update()
	{
		if (this.reserveDestroy)
		{
			MonoBehaviour.Destroy(base.gameObject);
			return;
		}
		this.timer += Time.deltaTime;
		switch (this.state)
		{
		case ActorGrana.GranaState.Sleep:
			if (this.sleepTime <= this.timer)
			{
				this.state = ActorGrana.GranaState.Scatter;
				// Takes the x and y of a random point in the unit sphere, scaled to at most 12.5,
				// as the horizontal velocity and adds 4 upward in one instantaneous velocity
				// change.
				Vector2 vector = Random.insideUnitSphere * 12.5f;
				Vector3 force = new Vector3(vector.x, 4f, vector.y);
				base.rigidbody.AddForce(force, ForceMode.VelocityChange);
				this.modelObject.SetActive(true);
			}
			break;
		case ActorGrana.GranaState.Scatter:
			if (this.timer >= this.collectTime + this.sleepTime)
			{
				// Turning kinematic stops physics, so MovePosition alone drives the flight.
				base.rigidbody.isKinematic = true;
				this.state = ActorGrana.GranaState.Collect;
			}
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 360f * Time.deltaTime, 0f);
			break;
		case ActorGrana.GranaState.Collect:
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 1440f * Time.deltaTime, 0f);
			// Speed grows by 3 per second up to 12 and is used as the distance moved per frame,
			// not per second.
			this.speed += Time.deltaTime * 3f;
			if (this.speed > 12f)
			{
				this.speed = 12f;
			}
			if (this.targetTransform == null)
			{
				this.reserveDestroy = true;
			}
			else
			{
				Vector3 position = this.targetTransform.position;
				position.y += 1.5f;
				Vector3 vector2 = position - this.MyTransform.position;
				float num = Vector3.Magnitude(vector2);
				if (num > 0f)
				{
					vector2 /= num;
				}
				// Once the remaining distance is under one step, the piece snaps onto the point
				// 1.5 above the target's origin; destruction waits for the next Update via
				// reserveDestroy.
				if (num < this.speed)
				{
					SoundManager.PlaySEWithSeNo(SeNo.QuestGra, 0f, 1f, false);
					base.rigidbody.MovePosition(position);
					this.reserveDestroy = true;
				}
				else
				{
					Vector3 position2 = this.MyTransform.position + vector2 * this.speed;
					base.rigidbody.MovePosition(position2);
				}
			}
			break;
		}
	}
}
