/// <summary>
/// エフェクト番号（EffectManager.effectPrefabs の番号。SetEffectList の登録順と同じ並び）
/// 名前は攻撃データの Effect 文字列からも Enum.Parse される
/// </summary>
public enum EffectNo
{
	/// <summary>
	/// NONE sits at -1 so that arrow is 0 and each value equals its index in
	/// EffectManager.effectPrefabs. Inserting or reordering an entry shifts every later index, so
	/// the order must stay the same as in SetEffectList.
	/// </summary>
	NONE = -1,

	arrow,		// 0
	lock_on,
	LifeBar,
	grana_S,
	grana_M,
	grana_L,
	ef_hit,
	ef_hit_combo,
	ef_hit_critical,
	ef_smoke1a,
	ef_smoke1b,		// 10
	ef_smoke1c,
	ef_smoke1d,
	ef_smoke2,
	ef_ene_born1,
	ef_ene_deth1,
	ef_feaver,
	ef_attack,
	ef_attack_rotation,
	item_bag,		// 19 itemBag
	warning,		// 20
	questclear,
	danger,
	ef_hit_p,
	ef_ene_sheep,
	ef_atk_UP,
	ef_def_UP,
	ef_poison1,
	ef_silence1,
	ef_darkness,
	ef_charm,		// 30
	ef_rage,
	ef_tire,
	ef_skill,
	ef_skill_bow3,
	ef_skill_hammer1,
	danger_icon,
	ef_ene_bat,
	ef_attack_beat,
	ef_beat1,
	ef_bullet1,		// 40
	ef_skill_sword1,
	ef_attack_thrust,
	ef_atk_bow1,
	ef_muzzle,
	ef_skill_ax1a,
	ef_skill_ax1b,
	ef_skill_gun1,
	ef_skill_bow1a,
	ef_skill_fist1a,
	ef_skill_fist1b,		// 50
	chikuwa,
	ef_skill_bow1b,
	ef_change,
	ef_cloak_change,
	ef_touch,
	damage_0,
	damage_1,
	damage_2,
	damage_3,
	damage_4,		// 60
	damage_5,
	damage_6,
	damage_7,
	damage_8,
	damage_9,
	life_bar,
	ef_skill_sword2,
	ef_skill_sword3a,
	ef_skill_sword3b,
	ef_skill_ax2a,		// 70
	ef_skill_gun2a,
	ef_skill_gun2b,
	ef_skill_gun3a,
	ef_skill_gun3b,
	ef_skill_fist3a,
	ef_skill_fist3b,
	ef_skill_fist3c,
	ef_skill_bow2,
	ef_skill_bow2_2,
	ef_skill_fist2,		// 80
	ef_get_heart,
	ef_all_UP,
	ef_skill_sword1_2,
	ef_skill_sword2_2,
	ef_skill_ax1a_2,
	ef_skill_ax3a,
	ef_skill_ax3b,
	ef_skill_ax3a_2,
	ef_skill_ax3b_2,
	ef_skill_gun1_2,		// 90
	ef_skill_gun2b_2,
	ef_skill_bow1a_2,
	ef_skill_bow1b_2,
	ef_skill_bow3_2,
	ef_skill_fist1a_2,
	ef_skill_fist1b_2,
	ef_skill_fist3c_2,
	ef_skill_hammer1_2,
	ef_skill_hammer3,
	ef_skill_hammer3_2,		// 100
	ef_smokeChimney,
	ef_cloak_change2,
	ef_thunder,
	ef_fire,
	ef_freeze,
	icon_bye,
	icon_hello,
	icon_jokes,
	icon_sorry,
	icon_thanks,		// 110
	icon_run,
	icon_ok,
	ef_skill_fist2_2,
	danger_icon2,
	ef_ene_cactus2,
	ef_ene_slug,
	ef_ene_wolf,
	ef_ene_lobster,
	ef_ene_sandgolem1,
	ef_ene_sandgolem2,		// 120
	ef_ene_griffin1,
	ef_ene_griffin2,
	ef_ene_sheep_L,
	ef_ene_wolf2,
	danger_M,
	danger_L,
	danger_LL,
	danger_longS,
	danger_longM,
	danger_longL,		// 130
	/// <summary>
	/// Names are also matched by Enum.Parse against the Effect strings in attack data, so renaming
	/// an entry such as Hart breaks that lookup even when the index stays the same.
	/// </summary>
	item_bag_rare,		// 131 itemBagRare
	Hart,		// 132 HealHeart
	HartPot_Fracture,		// 133 FractureHeartPot
	Star,
	StarPot_Fracture,		// 135 FractureStarPot
	FeverTime,		// 136 fevertime

	// 登録外（ちくわタップ・走り煙。+0～3 で使う）
	kira1,
	kira2,
	kira3,
	kira4,
	run01,
	run02,
	run03,
	run04,

	/// <summary>
	/// COUNT is 145, the number of entries from arrow through run04, because NONE is negative.
	/// </summary>
	COUNT,
}
