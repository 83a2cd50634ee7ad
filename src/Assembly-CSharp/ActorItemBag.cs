/*
 * Item bag pickup that rises straight up, spins, then flies to a target and plays a pickup sound.
 * Create spawns it through EffectManager and hands it the target. Update steps through Sleep,
 * Scatter and Collect, keeping the model hidden until launch. On arrival the bag snaps to the
 * target and defers its destruction to the next frame through reserveDestroy.
 */
using UnityEngine;

public class ActorItemBag : MonoBehaviourBase
{
	private enum ItemBagState
	{
		Sleep,
		Scatter,
		Collect
	}

	private const float HorizontalVelocity = 0f;

	private const float VerticalVelocity = 6f;

	private const float RotationSpeedY = 180f;

	private const float CollectRotationSpeedY = 1440f;

	private const float CollectTimeMin = 1f;

	private const float CollectTimeMax = 1.5f;

	private const float AddSpeed = 3f;

	private const float MaxSpeed = 12f;

	private const float Drag = 3f;

	private const float AppearDelayMax = 0f;

	[SerializeField]
	private GameObject modelObject;

	private ActorItemBag.ItemBagState state;

	private Transform targetTransform;

	private float timer;

	private float speed;

	private float collectTime;

	private float sleepTime;

	private bool reserveDestroy;

	public static void Create(Vector3 _pos, Transform _target)
	{
		GameObject gameObject = EffectManager.Create(EffectNo.item_bag, GameManager.worldTrans, _pos, Quaternion.identity, "GAME3D", false);
		if (gameObject == null)
		{
			return;
		}
		ActorItemBag component = gameObject.GetComponent<ActorItemBag>();
		component.MyTransform.parent = GameManager.worldTrans;
		component.MyTransform.localPosition = _pos;
		component.MyTransform.eulerAngles = new Vector3(0f, 360f * Random.value, 0f);
		component.rigidbody.drag = 3f;
		component.targetTransform = _target;
		// Random.value * 0 is always 0, so the launch happens on the first Update.
		component.sleepTime = Random.value * 0f;
	}

	private void Start()
	{
		// The bag stays airborne for 1 to 1.5 s before homing begins.
		this.collectTime = 1f + 0.5f * Random.value;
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
		case ActorItemBag.ItemBagState.Sleep:
			if (this.sleepTime <= this.timer)
			{
				this.state = ActorItemBag.ItemBagState.Scatter;
				Vector2 vector = Random.insideUnitSphere * 0f;
				// The horizontal part is scaled to 0, leaving an upward velocity change of 6.
				Vector3 force = new Vector3(vector.x, 6f, vector.y);
				base.rigidbody.AddForce(force, ForceMode.VelocityChange);
				this.modelObject.SetActive(true);
			}
			break;
		case ActorItemBag.ItemBagState.Scatter:
			if (this.timer >= this.collectTime + this.sleepTime)
			{
				// Kinematic mode hands movement over from physics to MovePosition.
				base.rigidbody.isKinematic = true;
				this.state = ActorItemBag.ItemBagState.Collect;
			}
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 180f * Time.deltaTime, 0f);
			break;
		case ActorItemBag.ItemBagState.Collect:
			this.MyTransform.localEulerAngles = new Vector3(0f, this.MyTransform.localEulerAngles.y + 1440f * Time.deltaTime, 0f);
			// The per-frame step grows by 3 per second up to 12.
			this.speed += Time.deltaTime * 3f;
			if (this.speed > 12f)
			{
				this.speed = 12f;
			}
			{
				Vector3 position = this.targetTransform.position;
				position.y += 1.5f;
				Vector3 vector2 = position - this.MyTransform.position;
				float num = Vector3.Magnitude(vector2);
				if (num > 0f)
				{
					vector2 /= num;
				}
				// When closer than one step, the bag lands on the point 1.5 above the target and
				// is removed on the next frame.
				if (num < this.speed)
				{
					SoundManager.PlaySEWithSeNo(SeNo.QuestItem, 0f, 1f, false);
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
