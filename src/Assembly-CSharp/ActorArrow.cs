using UnityEngine;

public class ActorArrow : MonoBehaviourBase
{
	private const float ArrowY = 1f;

	private const float ArrowRadius = 3f;

	private const float MaxArrowLength = 30f;

	public static int MaxArrows = 15;

	private static ZALNETOR_Actor actorPlayer;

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
		for (int i = 0; i < ActorArrow.actorEnemy.Length; i++)
		{
			ActorArrow.actorEnemy[i] = null;
		}
		int actorCount = ActorManager.GetActorCount(ActorType.ENEMY);
		int num = 0;
		int num2 = 0;
		while (num < actorCount)
		{
			ZALNETOR_Actor zalneTor_Actor = ActorManager.GetActorList(ActorType.ENEMY)[num];
			if (zalneTor_Actor != null)
			{
				Vector3 localPosition = ActorArrow.actorPlayer.MyTransform.localPosition;
				Vector3 localPosition2 = zalneTor_Actor.MyTransform.localPosition;
				if (Vector3.Distance(localPosition, localPosition2) < 30f)
				{
					if (num2 < ActorArrow.MaxArrows)
					{
						ActorArrow.actorEnemy[num2] = zalneTor_Actor;
					}
					num2++;
				}
			}
			num++;
		}
	}

	private void UpdateAlpha()
	{
		if (this.ren == null)
		{
			return;
		}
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
		float num = 0f;
		ZALNETOR_Actor zalneTor_Actor = ActorArrow.actorEnemy[this.index];
		if (zalneTor_Actor != null)
		{
			num = 1f;
			Vector3 localPosition = ActorArrow.actorPlayer.MyTransform.localPosition;
			Vector3 localPosition2 = zalneTor_Actor.MyTransform.localPosition;
			Vector3 vector = localPosition2 - localPosition;
			if (Vector3.Distance(localPosition, localPosition2) > 5f)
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
			float num2 = Mathf.Atan2(vector.z, vector.x);
			float num3 = Vector3.Distance(localPosition, localPosition2) / 2f;
			if (num3 > 3f)
			{
				num3 = 3f;
			}
			float x = Mathf.Cos(num2) * num3;
			float z = Mathf.Sin(num2) * num3;
			this.MyTransform.localPosition = localPosition + new Vector3(x, 1f, z);
			this.MyTransform.localRotation = Quaternion.Euler(new Vector3(0f, -num2 * 57.29578f - 90f, 0f));
		}
		this.MyTransform.localScale = new Vector3(num, num, num);
		this.UpdateAlpha();
	}
}
