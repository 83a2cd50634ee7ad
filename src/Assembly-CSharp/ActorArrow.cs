/*
 * Keeps a pool of arrow effects around the player, each pointing toward one nearby enemy.
 * CreateArrows spawns MaxArrows effect objects, each holding a slot index and sharing the static
 * player and enemy table. Each frame the slot-0 arrow rebuilds the table of enemies within 30
 * units. Every arrow then reads its slot: it is aimed at its enemy at full scale, or shrunk to
 * zero when the slot is empty.
 */
using UnityEngine;

public class ActorArrow : MonoBehaviourBase
{
	private const float ArrowY = 1f;

	private const float ArrowRadius = 3f;

	private const float MaxArrowLength = 30f;

	public static int MaxArrows = 15;

	private static ZALNETOR_Actor actorPlayer;

	/// <summary>
	/// Slot i holds the enemy that arrow i points at, or null when no enemy fills it.
	/// </summary>
	private static ZALNETOR_Actor[] actorEnemy = new ZALNETOR_Actor[ActorArrow.MaxArrows];

	private int index;

	private float timer;

	public MeshRenderer[] ren;

	public static void CreateArrows(ZALNETOR_Actor actor)
	{
		for (int i = 0; i < ActorArrow.MaxArrows; i++)
		{
			ActorArrow.Create(actor, i);
		}
	}

	private static void Create(ZALNETOR_Actor actor, int index)
	{
		ActorArrow.actorPlayer = actor;
		GameObject gameObject = EffectManager.Create(EffectNo.arrow, GameManager.worldTrans, Vector3.zero, Quaternion.identity, "EFFECT", false);
		if (gameObject == null)
		{
			return;
		}
		ActorArrow actorArrow = gameObject.AddComponent<ActorArrow>();
		if (actorArrow == null)
		{
			return;
		}
		actorArrow.ren = gameObject.GetComponentsInChildren<MeshRenderer>();
		actorArrow.index = index;
	}

	private static void CreateEnemyList()
	{
		// Cleared first so slots left over from the last frame do not keep stale enemies.
		for (int i = 0; i < ActorArrow.actorEnemy.Length; i++)
		{
			ActorArrow.actorEnemy[i] = null;
		}
		int actorCount = ActorManager.GetActorCount(ActorType.ENEMY);
		int enemyIndex = 0;
		int arrowCount = 0;
		while (enemyIndex < actorCount)
		{
			ZALNETOR_Actor enemy = ActorManager.GetActorList(ActorType.ENEMY)[enemyIndex];
			if (enemy != null)
			{
				Vector3 playerPosition = ActorArrow.actorPlayer.MyTransform.localPosition;
				Vector3 enemyPosition = enemy.MyTransform.localPosition;
				if (Vector3.Distance(playerPosition, enemyPosition) < 30f)
				{
					// Enemies in range beyond the first MaxArrows are still counted but get no
					// slot and no arrow.
					if (arrowCount < ActorArrow.MaxArrows)
					{
						ActorArrow.actorEnemy[arrowCount] = enemy;
					}
					arrowCount++;
				}
			}
			enemyIndex++;
		}
	}

	private void UpdateAlpha()
	{
		if (this.ren == null)
		{
			return;
		}
		// Wraps a time-driven offset into [0, 1); at Time.time 1 it gives Repeat(-0.5, 1) = 0.5,
		// so the value scrolls steadily.
		float y = Mathf.Repeat(Time.time * -0.5f, 1f);
		string text = "_VOfs";
		for (int i = 0; i < this.ren.Length; i++)
		{
			if (this.ren[i].material.HasProperty(text))
			{
				this.ren[i].material.SetFloat(text, y);
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.index == 0)
		{
			ActorArrow.CreateEnemyList();
		}
		float scale = 0f;
		ZALNETOR_Actor enemy = ActorArrow.actorEnemy[this.index];
		if (enemy != null)
		{
			scale = 1f;
			Vector3 playerPosition = ActorArrow.actorPlayer.MyTransform.localPosition;
			Vector3 enemyPosition = enemy.MyTransform.localPosition;
			Vector3 toEnemy = enemyPosition - playerPosition;
			// Within 5 units the arrow is hidden but still placed and rotated.
			if (Vector3.Distance(playerPosition, enemyPosition) > 5f)
			{
				for (int i = 0; i < this.ren.Length; i++)
				{
					this.ren[i].enabled = true;
				}
			}
			else
			{
				for (int j = 0; j < this.ren.Length; j++)
				{
					this.ren[j].enabled = false;
				}
			}
			float angle = Mathf.Atan2(toEnemy.z, toEnemy.x);
			// Arrow sits half way to the enemy, capped at 3 units: 4 units away gives 2, 20 away
			// gives 3.
			float radius = Vector3.Distance(playerPosition, enemyPosition) / 2f;
			if (radius > 3f)
			{
				radius = 3f;
			}
			float x = Mathf.Cos(angle) * radius;
			float z = Mathf.Sin(angle) * radius;
			this.MyTransform.localPosition = playerPosition + new Vector3(x, 1f, z);
			this.MyTransform.localRotation = Quaternion.Euler(new Vector3(0f, -angle * Mathf.Rad2Deg - 90f, 0f));
		}
		// Scale 0 hides arrows whose slot is empty.
		this.MyTransform.localScale = new Vector3(scale, scale, scale);
		this.UpdateAlpha();
	}
}
