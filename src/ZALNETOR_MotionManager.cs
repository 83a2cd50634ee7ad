/*
 * Caches Animator parameter hashes so callers can pass integer IDs to Animator calls instead of
 * string names. The setters are private and only the static constructor assigns them, so the
 * values are fixed after first use.
 */
using UnityEngine;

//! モーションパラメータID
public class ZALNETOR_MotionManager
{
	public static int	SpeedID				{ get; private set; }
	public static int	DirectionID			{ get; private set; }
	
	public static int	RollingID			{ get; private set; }
	
	public static int	DamageID			{ get; private set; }

	public static int	DeathID				{ get; private set; }
	public static int	DestroyID			{ get; private set; }
	
	public static int	AttackNoID			{ get; private set; }
	public static int	AttackTriggerID		{ get; private set; }

	public static int	LockOnID			{ get; private set; }
	
	public static int	ChargeSkillStepID	{ get; private set; }
	public static int	SpecialSkillID		{ get; private set; }
	public static int	WeaponTypeID		{ get; private set; }

	/// <summary>
	/// Runs once, before any ID is first read. Each string must match the Animator controller's
	/// parameter name exactly, or its hash matches no parameter.
	/// </summary>
	static ZALNETOR_MotionManager()
	{
		SpeedID				= Animator.StringToHash("Speed");
		DirectionID			= Animator.StringToHash("Direction");
		RollingID			= Animator.StringToHash("Rolling");
		DamageID			= Animator.StringToHash("Damage");
		DeathID				= Animator.StringToHash("Death");
		DestroyID			= Animator.StringToHash("Destroy");
		AttackNoID			= Animator.StringToHash("AttackNo");
		AttackTriggerID		= Animator.StringToHash("AttackTrigger");
		LockOnID			= Animator.StringToHash("LockOn");
		ChargeSkillStepID	= Animator.StringToHash("ChargeSkillStep");
		SpecialSkillID		= Animator.StringToHash("SpecialSkill");
		WeaponTypeID		= Animator.StringToHash("WeaponType");
	}
}
