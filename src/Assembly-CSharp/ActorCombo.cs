/*
 * Shows the player's combo count in the HUD by polling GameManager.ComboNum each frame. When the
 * count changes to a positive value, Update hands it to an idle IngameComboNumAnimator and passes
 * UpdateComboView as the callback that sets the number, background, scale, vibration and unit
 * sprite. When the count falls to zero or below, ResetComboView hides everything. Start anchors
 * the widget to the top corner chosen by Config.handedness and sets Initialized one frame later;
 * Update does nothing before that and re-anchors whenever handedness changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActorCombo : MonoBehaviourBase
{
	[SerializeField]
	private Transform TopRightAnchorTransform;

	[SerializeField]
	private Transform TopLeftAnchorTransform;

	[SerializeField]
	private UISprite BackGroundSprite;

	[SerializeField]
	private IngameComboBgAnimator ComboBgAnimator;

	[SerializeField]
	private IngameComboNumViewController ComboNumView;

	[SerializeField]
	private IngameComboNumVibrator ComboNumVibrator;

	[SerializeField]
	private IngameComboNumScale ComboNumScale;

	[SerializeField]
	private IngameComboNumAnimator[] ComboNumAnimator;

	[SerializeField]
	private UISprite UnitSprite;

	/// <summary>
	/// Local offset from the chosen anchor: right-handed play docks at the top-left anchor 120
	/// units in and 100 down, left-handed play at the top-right anchor mirrored to -120.
	/// </summary>
	private float POSITION_RIGHT_HAND_X = 120f;

	private float POSITION_RIGHT_HAND_Y = -100f;

	private float POSITION_LEFT_HAND_X = -120f;

	private float POSITION_LEFT_HAND_Y = -100f;

	private bool Initialized;

	/// <summary>
	/// Last combo value acted on; Update reacts only when GameManager.ComboNum differs from it.
	/// </summary>
	private int ComboNum;

	private HandednessType PrevHandednessType;

	public int DebugComboNum;

	private void UpdateComboView(int _num)
	{
		if (!this.BackGroundSprite.enabled)
		{
			this.BackGroundSprite.enabled = true;
		}
		this.ComboNumView.Value = _num;
		this.ComboBgAnimator.Play(_num);
		// Tiers by combo: below 10 the unit sprite sits at x 14, from 10 up at x 70, and from 30
		// up the number also vibrates; both handedness branches use the same offsets. A value of 0
		// or less matches no tier, so only the number and background are updated.
		if (0 < _num && _num < 10)
		{
			this.ComboNumScale.Play(0.75f, 0.75f);
			if (Config.handedness == HandednessType.RIGHT)
			{
				this.UnitSprite.transform.localPosition = new Vector3(14f, -54f, 0f);
			}
			else
			{
				this.UnitSprite.transform.localPosition = new Vector3(14f, -54f, 0f);
			}
		}
		else if (10 <= _num && _num < 30)
		{
			this.ComboNumScale.Play(0.75f, 0.75f);
			if (Config.handedness == HandednessType.RIGHT)
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
			else
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
		}
		else if (30 <= _num && _num < 50)
		{
			this.ComboNumVibrator.Play();
			this.ComboNumScale.Play(0.75f, 0.75f);
			if (Config.handedness == HandednessType.RIGHT)
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
			else
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
		}
		else if (50 <= _num && _num < 100)
		{
			this.ComboNumVibrator.Play();
			this.ComboNumScale.Play(0.75f, 0.75f);
			if (Config.handedness == HandednessType.RIGHT)
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
			else
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
		}
		else if (100 <= _num)
		{
			this.ComboNumVibrator.Play();
			this.ComboNumScale.Play(0.75f, 0.75f);
			if (Config.handedness == HandednessType.RIGHT)
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
			else
			{
				this.UnitSprite.transform.localPosition = new Vector3(70f, -54f, 0f);
			}
		}
		if (!this.UnitSprite.enabled)
		{
			this.UnitSprite.enabled = true;
		}
	}

	private void ResetComboView()
	{
		if (this.BackGroundSprite.enabled)
		{
			this.BackGroundSprite.enabled = false;
		}
		// Zeroes both the displayed value and the cached count, so the next positive combo is seen
		// as a change.
		this.ComboNumView.Value = (this.ComboNum = 0);
		if (this.UnitSprite.enabled)
		{
			this.UnitSprite.enabled = false;
		}
	}

	private void PlayAnimation(int _val)
	{
		// Uses the first idle animator; if every one is busy the value is not animated, and the
		// view keeps its last number until another change arrives.
		for (int i = 0; i < this.ComboNumAnimator.Length; i++)
		{
			if (!this.ComboNumAnimator[i].IsPlaying)
			{
				this.ComboNumAnimator[i].Play(_val, new Action<int>(this.UpdateComboView));
				break;
			}
		}
	}

	private void SwitchPosition()
	{
		if (Config.handedness == HandednessType.RIGHT)
		{
			this.MyTransform.parent = this.TopLeftAnchorTransform;
			this.MyTransform.localPosition = new Vector3(this.POSITION_RIGHT_HAND_X, this.POSITION_RIGHT_HAND_Y, 0f);
		}
		else
		{
			this.MyTransform.parent = this.TopRightAnchorTransform;
			this.MyTransform.localPosition = new Vector3(this.POSITION_LEFT_HAND_X, this.POSITION_LEFT_HAND_Y, 0f);
		}
	}

	private IEnumerator Start()
	{
		this.SwitchPosition();
		this.PrevHandednessType = Config.handedness;
		// Waits one frame before resetting the view; Initialized stays false until then, so Update
		// cannot run against an unreset view.
		yield return null;
		this.ResetComboView();
		this.Initialized = true;
		yield break;
	}

	private void Update()
	{
		if (!this.Initialized)
		{
			return;
		}
		if (Config.handedness != this.PrevHandednessType)
		{
			this.SwitchPosition();
			this.PrevHandednessType = Config.handedness;
		}
		// Any change while positive is animated, including a drop such as 12 to 3 that skips zero;
		// only a value of 0 or less triggers the reset, and only once, since ComboNum is then 0.
		if (GameManager.ComboNum > 0)
		{
			if (this.ComboNum == GameManager.ComboNum)
			{
				return;
			}
			this.ComboNum = GameManager.ComboNum;
			this.PlayAnimation(this.ComboNum);
		}
		else if (this.ComboNum != 0)
		{
			this.ComboNum = 0;
			this.ResetComboView();
		}
	}
}
