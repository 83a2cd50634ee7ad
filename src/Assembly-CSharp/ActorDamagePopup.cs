/*
 * Spawns a floating damage number as one effect object per decimal digit, laid out along the
 * camera's right axis. The digits then bob upward in a staggered wave, and the whole popup
 * destroys itself after 0.75 seconds.
 */
using System;
using UnityEngine;

public class ActorDamagePopup : MonoBehaviourBase
{
	public const int MAX_LENGTH = 5;

	public const float SCALE = 2f;

	public const float POS_X = 0.38f;

	public const float POS_Y = 1f;

	private float counter;

	private float yy;

	private float ry;

	private GameObject[] digits = new GameObject[5];

	private Vector3[] dgtpos = new Vector3[5];

	public static void Create(Vector3 pos, int _damage, Color col)
	{
		GameObject gameObject = new GameObject("damage:" + _damage);
		if (gameObject == null)
		{
			return;
		}
		ActorDamagePopup actorDamagePopup = gameObject.AddComponent<ActorDamagePopup>();
		if (actorDamagePopup == null)
		{
			return;
		}
		Quaternion identity = Quaternion.identity;
		gameObject.transform.position = Vector3.zero;
		if (CameraManager.GameCamera != null)
		{
			identity = CameraManager.GameCamera.transform.rotation;
		}
		pos += identity * new Vector3(0f, 1f, 0f);
		// i starts at 10000, so only the lowest five digits are drawn; leading zeros are skipped
		// until the first nonzero digit, but the ones place always shows. Example: 305 skips 10000
		// and 1000, then places 3, 0 and 5, each 0.38 further right.
		int i = 1;
		bool flag = false;
		for (int j = 0; j < 4; j++)
		{
			i *= 10;
		}
		for (int k = 0; k < 5; k++)
		{
			int num = _damage / i % 10;
			if (num > 0)
			{
				flag = true;
			}
			if (flag || i == 1)
			{
				// Digit effects are indexed from 56 upward by digit value, and the starting
				// position is saved in dgtpos as the base for Update's bobbing.
				actorDamagePopup.digits[k] = EffectManager.Create((EffectNo)(56 + num), gameObject.transform, actorDamagePopup.dgtpos[k] = pos, identity, "EFFECT2", false);
				if (actorDamagePopup.digits[k] != null)
				{
					actorDamagePopup.digits[k].transform.localScale = new Vector3(2f, 2f, 2f);
					if (actorDamagePopup.digits[k].renderer.material.HasProperty("_Color"))
					{
						actorDamagePopup.digits[k].renderer.material.SetColor("_Color", col);
					}
				}
				pos += identity * new Vector3(0.38f, 0f, 0f);
			}
			_damage %= i;
			i /= 10;
		}
		actorDamagePopup.ry = UnityEngine.Random.Range(-30f, 30f);
	}

	private void Start()
	{
	}

	private void Update()
	{
		float num = 0f;
		for (int i = 0; i < this.digits.Length; i++)
		{
			if (this.digits[i] != null)
			{
				// Each digit starts 0.05 s after the one before it. For the first 0.25 s of its
				// own time its offset is cos(2πt)*50, falling from 50 to 0, which then joins the
				// plain ry + yy path without a jump. The sum is scaled by 0.02, so the peak lift
				// is 1 unit plus ry's ±0.6.
				num = this.counter - (float)i * 0.05f;
				if (num < 0f)
				{
					num = 0f;
				}
				float num5;
				if (num <= 0.25f)
				{
					num5 = this.ry + Mathf.Cos(num * 6.2831855f) * 50f + this.yy;
				}
				else
				{
					num5 = this.ry + this.yy;
				}
				this.digits[i].transform.position = this.dgtpos[i] + this.digits[i].transform.rotation * new Vector3(0f, num5 * 0.02f, 0f);
				this.digits[i].SetActive(!Pauser.IsPause && UIManager.overLayCnt == 0);
			}
		}
		// yy grows by 80*counter per second, so the rise speeds up over the popup's life.
		this.yy += Time.deltaTime * this.counter * 80f;
		this.counter += Time.deltaTime;
		if (this.counter >= 0.75f)
		{
			global::UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
