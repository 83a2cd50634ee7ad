/*
 * Drives a test rig for attack playback on one character. OnGUI draws a single-shot or combo panel
 * where the user picks a weapon and an attack name, and Do looks that name up in the serialized
 * AttackDataList and turns its motion, move, hit, effect and sound entries into small timed
 * players. Update counts the attack's LifeTime and FadeStartTime down each frame and advances
 * every player, and each player fires once after its own delay. In combo mode a mouse click during
 * an attack reserves the next name in ActionList, which starts once FadeStartTime runs out. The
 * panel stays blank until Start finishes loading and assigns MyAnimator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MotionTester : MonoBehaviour {
    /// <summary>
    /// Selects which panel OnGUI draws; only COMBO makes Update react to mouse clicks.
    /// </summary>
    enum MODE {
        SINGLE,
        COMBO,
    }

    // Gui用
    string[] ModeName = new string[] {"単発モード", "コンボモード"};
    /// <summary>
    /// Both panels cast a button's index n straight to WEAPON_TYPE, so this label order has to
    /// follow the enum's numeric order.
    /// </summary>
    string[] ActionTypeName = new string[] { "槌", "剣", "斧", "拳", "弓", "銃" };
    /// <summary>
    /// Equip copies one of these arrays into ActionList; each name must match an AttackName in
    /// AttackDataList, or Do logs it and plays nothing.
    /// </summary>
    string[] HammerActionList = new string[] { "HammerAttackA", "HammerAttackB", "HammerAttackC", "HammerAttackD", "HammerAttackE", "HammerAttackF", "HammerSkillA1", "HammerSkillA2", "HammerSkillB1", "HammerSkillB2", "HammerSkillC1", "HammerSkillC2" };
    string[] SwordActionList = new string[] { "SwordAttackA", "SwordAttackB", "SwordAttackC", "SwordAttackD", "SwordAttackE", "SwordAttackF", "SwordSkillA1", "SwordSkillA2", "SwordSkillB1", "SwordSkillB2", "SwordSkillC1", "SwordSkillC2", };
    string[] AxeActionList = new string[] { "AxeAttackA", "AxeAttackB", "AxeAttackC", "AxeAttackD", "AxeAttackE", "AxeAttackF", "AxeSkillA1", "AxeSkillA2", "AxeSkillB1", "AxeSkillB2", "AxeSkillC1", "AxeSkillC2"};
    string[] KnuckleActionList = new string[] { "KnuckleAttackA", "KnuckleAttackB", "KnuckleAttackC", "KnuckleAttackD", "KnuckleAttackE", "KnuckleAttackF", "KnuckleSkillA1", "KnuckleSkillA2", "KnuckleSkillB1", "KnuckleSkillB2", "KnuckleSkillC1", "KnuckleSkillC2", };
    string[] BowActionList = new string[] { "BowAttackA", "BowAttackB", "BowAttackC", "BowAttackD", "BowAttackE", "BowAttackF", "BowSkillA1", "BowSkillA2", "BowSkillB1", "BowSkillB2", "BowSkillC1", "BowSkillC2", };
    /// <summary>
    /// The gun array has a thirteenth entry, so its combo runs one step longer than the others.
    /// </summary>
    string[] GunActionList = new string[] { "GunAttackA", "GunAttackB", "GunAttackC", "GunAttackD", "GunAttackE", "GunAttackF", "GunSkillA1", "GunSkillA2", "GunSkillB1", "GunSkillB2", "GunSkillC1", "GunSkillC2", "GunSkillD1", };
    /// <summary>
    /// Scroll offset of the single-mode attack list, kept across frames because
    /// GUILayout.BeginScrollView returns the updated value.
    /// </summary>
    public Vector2 ScrollPosition = Vector2.zero;

    /// <summary>
    /// Seconds left in the current attack, set by Do from the AttackData; while it is above zero an
    /// attack counts as playing and the players keep advancing.
    /// </summary>
    float LifeTime;
    /// <summary>
    /// Seconds until a reserved combo step may cut the current attack short; it counts down
    /// alongside LifeTime.
    /// </summary>
    float FadeStartTime;
    Animator MyAnimator = null;
    AttackData Data = null;
    /// <summary>
    /// Applied to the Animator only once, in Start.
    /// </summary>
    float MotionSpeed = 1.0f;
    bool IsPause = false;
    /// <summary>
    /// Shown by the single-mode panel while the animator is not idle; set even when Do finds no
    /// attack by that name.
    /// </summary>
    string CurrentAction = "";

    /// 再生リスト関係。
    // 各データ
    List<Motion> MotionList = new List<Motion>();
    /// <summary>
    /// These lists hold the players Do builds for the current attack; Do clears them, so players of
    /// the previous attack that had not fired yet are dropped.
    /// </summary>
    List<Move> MoveList = new List<Move>();
    List<Hit> HitList = new List<Hit>();
    List<Effect> EffectList = new List<Effect>();
    List<SoundEffect> SoundEffectList = new List<SoundEffect>();

    /// <summary>
    /// Attack names offered by the panels; ComboCount indexes into it. Start fills it with the
    /// hammer names before any weapon button is pressed.
    /// </summary>
    List<string> ActionList = new List<string>();   // コンボリストの名前
    MODE Mode = MODE.SINGLE;
    /// <summary>
    /// Set by a click during an attack when a further combo step exists; Update consumes it once
    /// FadeStartTime goes negative. While it is set, further clicks are ignored.
    /// </summary>
    bool HasReservation = false;    // 予約入力ボタン
    /// <summary>
    /// Index of the current combo step in ActionList; clicks on the last step push it past the list
    /// end, and it is reset to 0 whenever LifeTime is not positive.
    /// </summary>
    int ComboCount = 0;
    private WEAPON_TYPE WeaponType;
    /// <summary>
    /// Hand parts taken from the last equipped weapon, kept so Unequip can destroy them.
    /// </summary>
    GameObject RightHandWeapon;
    GameObject LeftHandWeapon;

    /// <summary>
    /// Bones that weapon parts are parented to; RightHand also anchors effects whose parent is
    /// ACTOR_RIGHT_HAND.
    /// </summary>
    [SerializeField]
    GameObject RightHand;
    [SerializeField]
    GameObject LeftHand;
    /// <summary>
    /// GetAttackData searches this array linearly by AttackName.
    /// </summary>
    [SerializeField]
    AttackData[] AttackDataList;

    // 再生
    public void Do(string _name)
    {
        // An unknown name sets Data to null and returns before touching LifeTime, FadeStartTime or
        // the player lists, so the previous attack keeps running.
        Data = GetAttackData(_name);
        if (Data == null) {
            Debug.Log("存在しない攻撃です。:" + _name);
            return;
        }

        // Restarting both timers is what lets Update hand over to a reserved combo step: a fresh
        // LifeTime keeps playback going, and a fresh FadeStartTime closes the cut-in window until
        // this attack reaches it.
        LifeTime = Data.LifeTime;
        FadeStartTime = Data.FadeStartTime;

        // モーション（Animation）データ → 一時停止用リストに変換
        MotionList.Clear();
        // Each player copies its entry's DelayTime, and Update ticks players only while LifeTime
        // is positive, so an entry's delay has to fit inside LifeTime for it to fire.
        for (int i = 0; i < Data.MotionDataLength; i++) {
            MotionList.Add(new Motion(MyAnimator, Data.GetMotionData(i)));
        }
        // 移動（Velocity）データ → 一時停止用リストに変換
        MoveList.Clear();
        for (int i = 0; i < Data.MoveDataLength; i++) {
            // Moves push this object's Rigidbody.
            MoveList.Add(new Move(this.rigidbody, Data.GetMoveData(i)));
        }
        // 攻撃判定（Actor）データ → 一時停止用リストに変換
        HitList.Clear();
        for (int i = 0; i < Data.HitDataLength; i++) {
            // Hits spawn relative to this transform and also carry the whole AttackData.
            HitList.Add(new Hit(this.transform, Data, Data.GetHitData(i)));
        }
        // エフェクトデータ → 一時停止用リストに変換
        EffectList.Clear();
        for (int i = 0; i < Data.EffectDataLength; i++) {
            // Effects get both this transform and the right hand, and their EffectParent decides
            // which one is used.
            EffectList.Add(new Effect(this.transform, RightHand.transform, Data.GetEffectData(i)));
        }
        // サウンドエフェクトデータ → 一時停止用リストに変換
        SoundEffectList.Clear();
        for (int i = 0; i < Data.SoundEffectDataLength; i++) {
            SoundEffectList.Add(new SoundEffect(Data.GetSoundEffectData(i)));
        }
    }

    // Gui単発モード用
    void SingleModeGUI()
    {
        // MyAnimator is assigned near the end of Start, so this panel draws nothing until loading
        // is done.
        if (MyAnimator == null) {
            return;
        }

        // Any state other than Idle on layer 0 counts as playing, and then only the running
        // attack's name is shown, so a new attack can be picked only between attacks.
        AnimatorStateInfo state = MyAnimator.GetCurrentAnimatorStateInfo(0);
        if (!state.IsName("Idle")) {
            GUILayout.BeginHorizontal("box");
            GUILayout.Label("再生中:" + CurrentAction);
            GUILayout.EndHorizontal();
            return;
        }

        // ゲームモード
        GUILayout.BeginHorizontal("box");
        // Either panel can switch the mode; OnGUI draws the other panel from its next call.
        Mode = (MODE)GUILayout.SelectionGrid((int)Mode, ModeName, 2, "toggle");
        GUILayout.EndHorizontal();

        // 武器
        GUILayout.BeginHorizontal("box");
        // Every case repeats the same steps with a different weapon ID. ActionList is cleared
        // first and refilled by Equip, so if Equip returns early it stays empty.
        for (int n = 0; n < ActionTypeName.Length; n++) {
            if (GUILayout.Button(ActionTypeName[n])) {
                ActionList.Clear();
                switch ((WEAPON_TYPE)n) {
                        // 槌
                    case WEAPON_TYPE.HAMMER:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00001");
                        break;
                        // 剣
                    case WEAPON_TYPE.SWORD:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00065");
                        break;
                        // 斧
                    case WEAPON_TYPE.AXE:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00022");
                        break;
                        // ナックル
                    case WEAPON_TYPE.KNUCKLE:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00043");
                        break;
                        // 弓
                    case WEAPON_TYPE.BOW:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00087");
                        break; 
                        // 銃
                    case WEAPON_TYPE.GUN:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00109");
                        break;
                }
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal("box");
        if (GUILayout.Button("初期位置へ戻す")) {
            // Only the position goes back to zero; rotation and Rigidbody velocity are kept.
            this.transform.localPosition = Vector3.zero;
        }
        IsPause = GUILayout.Toggle(IsPause, "ポーズ");
        GUILayout.EndHorizontal();

        // スクロール開始
        ScrollPosition = GUILayout.BeginScrollView(ScrollPosition, GUILayout.Width(220), GUILayout.Height(200));
        foreach (string name in ActionList) {
            if (GUILayout.Button(name)) {
                Do(name);
                CurrentAction = name;
            }
        }
        GUILayout.EndScrollView();
    }

    // Gui連続モード用
    void ComboModeGUI()
    {
        // ゲームモード
        GUILayout.BeginHorizontal("box");
        Mode = (MODE)GUILayout.SelectionGrid((int)Mode, ModeName, 2, "toggle");
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal("box");
        // Same weapon buttons as the single panel, but each type equips its own weapon ID here.
        for (int n = 0; n < ActionTypeName.Length; n++) {
            if (GUILayout.Button(ActionTypeName[n])) {
                ActionList.Clear();
                switch ((WEAPON_TYPE)n) {
                    // 槌
                    case WEAPON_TYPE.HAMMER:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00001");
                        break;
                    // 剣
                    case WEAPON_TYPE.SWORD:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00007");
                        break;
                    // 斧
                    case WEAPON_TYPE.AXE:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00013");
                        break;
                    // ナックル
                    case WEAPON_TYPE.KNUCKLE:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00019");
                        break;
                    // 弓
                    case WEAPON_TYPE.BOW:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00025");
                        break; 
                    // 銃
                    case WEAPON_TYPE.GUN:
                        WeaponType = (WEAPON_TYPE)n;
                        Unequip();
                        Equip((WEAPON_TYPE)n, "Weapon00031");
                        break;
                }
            }
        }
        GUILayout.EndHorizontal();

        // This panel has no attack list: Update starts attacks from mouse clicks, beginning at
        // ActionList[0].
        GUILayout.BeginHorizontal("box");
        if (GUILayout.Button("初期位置へ戻す")) {
            this.transform.localPosition = Vector3.zero;
        }
        GUILayout.EndHorizontal();
    }

    void Equip(WEAPON_TYPE _weaponType, string _weaponID)
    {
        // WeaponManager.Create supplies the object to copy. The "as" cast gives null when the copy
        // is not a GameObject, and the method then stops after the caller's Unequip.
        GameObject _weapon = Instantiate(SingletonBehaviourBase<WeaponManager>.Instance.Create(_weaponID)) as GameObject;
        if(_weapon == null)
        {
            return;
        }
        // Only the Right and Left children are kept. They are moved onto the hand bones before the
        // leftover root is destroyed, so Destroy no longer takes them along.
        EquipToRightHand(_weapon);
        EquipToLeftHand(_weapon);
        Destroy(_weapon);

        // The animator receives the weapon enum's numeric value as a float.
        MyAnimator.SetFloat(Animator.StringToHash("WeaponType"), (float)_weaponType);

        // Replaces whatever the caller left, so ActionList ends up as a copy of the chosen
        // weapon's array.
        ActionList.Clear();
        switch (_weaponType) {
            case WEAPON_TYPE.HAMMER:
                foreach (string name in HammerActionList) {
                    ActionList.Add(name);
                }
                break;
            case WEAPON_TYPE.SWORD:
                foreach (string name in SwordActionList) {
                    ActionList.Add(name);
                }
                break;
            case WEAPON_TYPE.AXE:
                foreach (string name in AxeActionList) {
                    ActionList.Add(name);
                }
                break;
            case WEAPON_TYPE.KNUCKLE:
                foreach (string name in KnuckleActionList) {
                    ActionList.Add(name);
                }
                break;
            case WEAPON_TYPE.BOW:
                foreach (string name in BowActionList) {
                    ActionList.Add(name);
                }
                break;
            case WEAPON_TYPE.GUN:
                foreach (string name in GunActionList) {
                    ActionList.Add(name);
                }
                break;
        }
    }

    void EquipToRightHand(GameObject _weapon)
    {
        if(_weapon == null) {
            return;
        }
        // FindChild looks among direct children only. A weapon with no Right child leaves
        // RightHandWeapon as it was.
        Transform R_hand = _weapon.transform.FindChild("Right");
        if(R_hand != null) {
            R_hand.parent = RightHand.transform;
            // A zeroed local pose puts the part exactly on the hand bone's pivot and orientation.
            R_hand.localPosition = Vector3.zero;
            R_hand.localRotation = Quaternion.Euler(Vector3.zero);
            RightHandWeapon = R_hand.gameObject;
        }
    }
    void EquipToLeftHand(GameObject _weapon)
    {
        if (_weapon == null) {
            return;
        }
        // Mirrors EquipToRightHand for the Left child and the left hand bone.
        Transform L_hand = _weapon.transform.FindChild("Left");
        if (L_hand != null) {
            L_hand.parent = LeftHand.transform;
            L_hand.localPosition = Vector3.zero;
            L_hand.localRotation = Quaternion.Euler(Vector3.zero);
            LeftHandWeapon = L_hand.gameObject;
        }
    }

    void Unequip()
    {
        // The fields are not cleared here; they are replaced only when the next Equip finds
        // matching children.
        if(RightHandWeapon != null) { 
            Destroy(RightHandWeapon);
        }
        if (LeftHandWeapon != null) { 
            Destroy(LeftHandWeapon);
        }
    }

    AttackData GetAttackData(string _name)
    {
        // Returns the first entry whose AttackName equals _name by ordinal string comparison, or
        // null when none does; later entries with a duplicate name are never reached.
        for (int i = 0; i < AttackDataList.Length; i++) {
            if (AttackDataList[i].AttackName == _name) {
                return AttackDataList[i];
            }
        }
        return null;
    }

	/// <summary>
	/// Runs as a coroutine. All four loaders start before any wait, so they load side by side, and
	/// then each one is waited on in turn, checking once per frame.
	/// </summary>
	IEnumerator Start ()
	{
        SingletonBehaviourBase<EffectManager>.Instance.StartLoading();
        SoundManager.Instance.StartLoading();
        SingletonBehaviourBase<AvatarPartsManager>.Instance.StartLoading();
        SingletonBehaviourBase<ActorManager>.Instance.StartLoading();
        while (!SingletonBehaviourBase<EffectManager>.Instance.FinishLoading) {
            yield return null;
        }
        while (!SoundManager.Instance.FinishLoading) {
            yield return null;
        }
        while (!SingletonBehaviourBase<AvatarPartsManager>.Instance.FinishLoading) {
            yield return null;
        }
        while (!SingletonBehaviourBase<ActorManager>.Instance.FinishLoading) {
            yield return null;
        }

        // Runs only after all four managers above report that loading has finished.
        GameDataModel.Instance.LoadGameDataModel();
        
        // 今後 Destroy する予定なので、Staticにする。
        ActorManager.LoadActor(ActorName.BULLET_MELEE);
        // Queues the bullet and skill actors that Hit may spawn through ActorManager.CreateActor;
        // the loop below waits until ActorManager stops loading.
        ActorManager.LoadActor(ActorName.BULLET_ARROW);
        ActorManager.LoadActor(ActorName.BULLET_MOVE);
        ActorManager.LoadActor(ActorName.BULLET_GUN);
        ActorManager.LoadActor(ActorName.BULLET_SPIRIT_RED);
        ActorManager.LoadActor(ActorName.BULLET_SPIRIT_BLUE);
        ActorManager.LoadActor(ActorName.SKILL_BULLET_BOW1A);
        ActorManager.LoadActor(ActorName.SKILL_BULLET_BOW3);
        // スキル
        ActorManager.LoadActor(ActorName.SKILL_BULLET_AXE2);
        ActorManager.LoadActor(ActorName.SKILL_BULLET_HAMMER2);
        ActorManager.LoadActor(ActorName.SKILL_BULLET_HAMMER3);
        ActorManager.LoadActor(ActorName.SKILL_BULLET_BOW1A_2);
        // 試し撃ち用
        ActorManager.LoadActor(ActorName.BULLET_NEEDLE);
        while (ActorManager.IsLoading()) {
            yield return null;
        }
        while (AssetBundleManager.NowLoading) {
            yield return null;
        }

        // Assigning MyAnimator here is what lets SingleModeGUI draw.
        MyAnimator = this.GetComponent<Animator>();
        MyAnimator.speed = MotionSpeed;
        // 0秒の時にコントローラが初期化されていないことがあるため。
        while (MyAnimator.runtimeAnimatorController == null) {
            yield return null;
        }
        // Weapon type 0 matches the hammer names put into ActionList below.
        MyAnimator.SetFloat(Animator.StringToHash("WeaponType"), 0f);
        while (!SingletonBehaviourBase<WeaponManager>.Instance.Initialized) {
            yield return null;
        }
        List<string> dataList2 = new List<string>();

        // These are the same IDs SingleModeGUI equips for each weapon type.
        dataList2.Add("Weapon00001"); // 槌
        dataList2.Add("Weapon00065"); // 剣
        dataList2.Add("Weapon00022"); // 斧
        dataList2.Add("Weapon00043"); // ナックル
        dataList2.Add("Weapon00087"); // 弓
        dataList2.Add("Weapon00109"); // 銃
        SingletonBehaviourBase<WeaponManager>.Instance.Load(dataList2);

        // Gives the panels a starting list, although no weapon object is equipped yet.
        foreach (string name in HammerActionList) {
            ActionList.Add(name);
        }

        // Builds the default body and scales it evenly on all three axes using that body's default
        // scale.
        AvatarPartsManager.AvatarBaseSetting _setting = AvatarPartsManager.GetAvatarDefaultSetting(ActorName.LILY);
        transform.GetComponent<ZALNETOR_PartsChange>().CreateBody(ActorName.LILY, false);
        transform.localScale = new Vector3(_setting.bodyScale, _setting.bodyScale, _setting.bodyScale);

        yield break;
    }

    void Update()
    {
        // Combo input runs first; the playback below runs in both modes. Example with three names:
        // a click at rest plays [0]. A click during [0] makes ComboCount 1 and reserves it, and
        // [1] starts once FadeStartTime drops below zero. A click during [2] makes ComboCount 3,
        // which is not below 3, so nothing is reserved, and the count returns to 0 when LifeTime
        // runs out.
        if (Mode == MODE.COMBO) {
            // ボタン入力(命令)
            if (Input.GetMouseButtonDown(0)) {
                // ゲージが減っているとき
                if (LifeTime > 0) {
                    // まだ予約入力がないなら
                    if (!HasReservation) {
                        // コンボカウントをプラス
                        ComboCount++;

                        // 次のモーションがあれば
                        if (ComboCount < ActionList.Count) {
                            // 予約入力
                            HasReservation = true;
                        }
                    }

                    // ゲージが終わっているときは、一番最初の動作開始
                } else {
                    // With no attack playing, a click always restarts the combo from the first
                    // name.
                    ComboCount = 0;
                    Do(ActionList[ComboCount]);
                    HasReservation = false;
                }
            }
        }
        
        // 動作中なら
        if (LifeTime > 0) {
            // コンボ経過時間を減らす(進行)
            LifeTime -= Time.deltaTime;

            // The cut-in window opens when FadeStartTime goes negative; a reservation made after
            // that starts on the very next frame.
            FadeStartTime -= Time.deltaTime;
            // すぐに攻撃があったらだまし中断フェードスタートとして動く
            if (HasReservation && FadeStartTime < 0) {
                // Do resets both timers and rebuilds the players. The return skips ticking them
                // this frame, so their delays start counting on the next one.
                Do(ActionList[ComboCount]);
                HasReservation = false;
                return;
            }

            // 動きを繋げる
            for (int i = 0; i < MotionList.Count; i++) {
                // Within a frame, players run in this order: animation, movement, hits, effects,
                // sound.
                MotionList[i].Update();
            }
            for (int i = 0; i < MoveList.Count; i++) {
                MoveList[i].Update();
            }
            for (int i = 0; i < HitList.Count; i++) {
                HitList[i].Update();
            }
            for (int i = 0; i < EffectList.Count; i++) {
                EffectList[i].Update();
            }
            for (int i = 0; i < SoundEffectList.Count; i++) {
                SoundEffectList[i].Update();
            }

            // ゲージが終わっているなら
        } else {
            // Runs on every idle frame, so a finished combo always restarts from the first name.
            ComboCount = 0;
        }
    }

    void OnGUI()
    {
        // Unity calls OnGUI for layout and for each input event, so a panel method can run several
        // times per frame.
        switch (Mode) {
            case MODE.SINGLE:
                SingleModeGUI();
                break;
            case MODE.COMBO:
                ComboModeGUI();
                break;
        }
    }

    /// <summary>モーション（Animator）の再生用</summary>
    class Motion {
        Animator Actor;
        MotionData Data;
        float DelayTime;
        bool IsFinished;

        public Motion(Animator _actor, MotionData _data)
        {
            Actor = _actor;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        /// <summary>
        /// Counts down the copied delay. On the first tick where it goes negative, it cross-fades
        /// the animator to the named state with a transition length of 0.1, then drops its
        /// references so later ticks return at once.
        /// </summary>
        public void Update()
        {
            if (IsFinished) {
                return;
            }
            // Example at 60 fps with a delay of 0.05: about 0.033 is left after one tick and about
            // -0.017 after two, so the motion starts on the second tick.
            DelayTime -= Time.deltaTime;

            if (DelayTime < 0) {
                Actor.CrossFade(Data.Name, 0.1f);
                
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    /// <summary>移動の再生用</summary>
    class Move {
        Rigidbody Actor;
        MoveData Data;
        float DelayTime;
        bool IsFinished;

        public Move(Rigidbody _actor, MoveData _data)
        {
            Actor = _actor;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        /// <summary>
        /// Same one-shot delay pattern as Motion; when it fires, it applies the entry's direction
        /// and strength through ForceMove.
        /// </summary>
        public void Update()
        {
            if(IsFinished) {
                return;
            }
            DelayTime -= Time.deltaTime;
            
            if(DelayTime < 0) {
                ForceMove(Data.MoveDirection, Data.Strength);

                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }

        public virtual void UpForce(float _val)
        {
            // VelocityChange adds the change at once and ignores the body's mass.
            Actor.AddForce(Vector3.up * _val, ForceMode.VelocityChange);
        }
        public void DownForce(float _val)
        {
            Actor.AddForce(Vector3.down * _val, ForceMode.VelocityChange);
        }
        public void ForwardForce(float _val)
        {
            // Forward and back use the body's own facing; back is forward negated.
            Actor.AddForce(Actor.transform.forward * _val, ForceMode.VelocityChange);
        }
        public void BackForce(float _val)
        {
            Actor.AddForce(Actor.transform.forward * (-1) * _val, ForceMode.VelocityChange);
        }

        public void UpVelocity(float _val)
        {
            // The velocity setters overwrite the whole vector, so UpVelocity also cancels any
            // horizontal motion.
            Actor.velocity = Vector3.up * _val;
        }
        public void DownVelocity(float _val)
        {
            Actor.velocity = Vector3.down * _val;
        }
        public void ForwardVelocity(float _val)
        {
            Actor.velocity = Actor.transform.forward * _val;
        }
        public void BackVelocity(float _val)
        {
            Actor.velocity = Actor.transform.forward * (-1) * _val;
        }

        public void ForceMove(ForceType _type, float _val)
        {
            // ABSOLUTE_STOP and STOP ignore _val; a type with no case here does nothing.
            switch (_type) {
                case ForceType.ABSOLUTE_STOP:        // 速度による完全停止
                    Actor.velocity = Vector3.zero;
                    break;
                case ForceType.STOP:         // フォースによる停止。
                    // Example: velocity (3, -2, 1) with gravity on gives vec (-3, 0, -1), leaving
                    // (0, -2, 0), so a falling body keeps falling; with gravity off all three axes
                    // are cancelled.
                    Vector3 vec = Vector3.zero - Actor.velocity;
                    if (Actor.useGravity) {
                        vec.y = 0;
                    }
                    Actor.AddForce(vec, ForceMode.VelocityChange);
                    break;
                case ForceType.UP_FORCE:        // 上に飛ぶ(フォース)
                    UpForce(_val);
                    break;
                case ForceType.DOWN_FORCE:        // 下に飛ぶ(フォース)
                    DownForce(_val);
                    break;
                case ForceType.FORWARD_FORCE:        // 前に飛ぶ(フォース)
                    ForwardForce(_val);
                    break;
                case ForceType.BACK_FORCE:        // 後に飛ぶ(フォース)
                    BackForce(_val);
                    break;
                case ForceType.UP_VELOCITY:        // 上に飛ぶ(速度)
                    UpVelocity(_val);
                    break;
                case ForceType.DOWN_VELOCITY:
                    DownVelocity(_val);
                    break;
                case ForceType.FORWARD_VELOCITY:
                    ForwardVelocity(_val);
                    break;
                case ForceType.BACK_VELOCITY:
                    BackVelocity(_val);
                    break;
            }
        }
    }

    // 接触
    class Hit {
        Transform Actor;
        AttackData AtkData;
        HitData Data;
        float DelayTime;
        bool IsFinished;

        public Hit(Transform _actor, AttackData _atkData, HitData _data)
        {
            Actor = _actor;
            AtkData = _atkData;
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        /// <summary>
        /// Fires once after the delay and spawns BulletNum actors, each tagged PlayerAttack and
        /// handed the attack and hit data.
        /// </summary>
        public void Update()
        {
            if (IsFinished) {
                return;
            }
            DelayTime -= Time.deltaTime;

            if (DelayTime < 0) {
                // Offset adds a yaw to each ranged bullet. Example with Direction 10: three
                // bullets are turned by 0, 10 and 20, while a single bullet is turned by 10
                // because of the extra step below.
                float offset = 0;
                for (int i = 0; i < Data.BulletNum; i++) {
                    // 近距離攻撃を生成
                    // 中でコンポーネントを登録し、Hit・Move初期化
                    ZALNETOR_Actor _actor = null;

                    switch (Data.TypeOfBullet) {
                        case BulletType.MELEE:  // 近距離攻撃
                            // MELEE passes this transform with Data.Position unchanged. RANGED
                            // passes GameManager.worldTrans with a world position it has already
                            // worked out from this transform's position and rotation, plus
                            // Data.Rotation.
                            _actor = ActorManager.CreateActor(Data.ActorName, ActorType.PLAYER_BULLET, Actor, Data.Position);
                            break;
                        case BulletType.RANGED: // 遠距離攻撃
                            _actor = ActorManager.CreateActor(Data.ActorName, ActorType.PLAYER_BULLET, GameManager.worldTrans,
                                Actor.position + (Actor.rotation * Data.Position), Data.Rotation);
                            break;
                    }

                    // タグ変更
                    _actor.tag = "PlayerAttack";
                    _actor.Hit.Do(null, AtkData, Data);

                    switch (Data.TypeOfBullet) {
                        case BulletType.MELEE:  // 近距離攻撃
                            break;
                        case BulletType.RANGED: // 遠距離攻撃
                            if (Data.BulletNum == 1) {   // もしも、単発なら現在向いている方向を考慮する
                                offset += Data.Direction;
                            }

                            // Multiplying on the left adds the offset yaw on top of the bullet's
                            // current local rotation.
                            _actor.MyTransform.localRotation = Quaternion.Euler(0, offset, 0) * _actor.MyTransform.localRotation;
                            offset += Data.Direction;
                            _actor.Move.Do(Data.Speed, new Vector3(0, 1, 0), true);
                            break;
                    }
                }
                
                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    /// <summary>エフェクトの再生</summary>
    class Effect {
        Transform Actor;
        Transform Hand;
        EffectData Data;
        float DelayTime;
        bool IsFinished;

        public Effect(Transform _actor, Transform _hand, EffectData _data)
        {
            Actor = _actor;
            Hand  = _hand;
            Data  = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if (IsFinished) {
                return;
            }
            DelayTime -= Time.deltaTime;

            if (DelayTime < 0) {
                // Data.Effect is parsed by member name into EffectNo; a string that is not a
                // member name makes Enum.Parse throw.
                EffectNo no = (EffectNo)(int)Enum.Parse(typeof(EffectNo), Data.Effect);
                switch (Data.Parent) {
                    case EffectParent.ACTOR:
                        // ACTOR and ACTOR_RIGHT_HAND pass Data.Position and Data.Rotation
                        // unchanged, with a transform as parent. WORLD converts the offset and
                        // rotation to world space from this transform and passes null as the
                        // parent.
                        EffectManager.Create(no, Actor, Data.Position, Quaternion.Euler(Data.Rotation), "GAME3D", false);
                        break;
                    case EffectParent.ACTOR_RIGHT_HAND:
                        EffectManager.Create(no, Hand, Data.Position, Quaternion.Euler(Data.Rotation), "GAME3D", false);
                        break;
                    case EffectParent.WORLD:
                        Vector3 pos = Actor.position + (Actor.rotation * Data.Position);
                        EffectManager.Create(no, null, pos, Actor.rotation * Quaternion.Euler(Data.Rotation), "GAME3D", false);
                        break;
                }

                IsFinished = true;
                Actor = null;
                Data = null;
            }
        }
    }

    /// <summary>サウンドエフェクトの再生</summary>
    class SoundEffect {
        SoundEffectData Data;
        float DelayTime;
        bool IsFinished;

        public SoundEffect(SoundEffectData _data)
        {
            Data = _data;
            DelayTime = Data.DelayTime;
            IsFinished = false;
        }

        public void Update()
        {
            if (IsFinished) {
                return;
            }
            DelayTime -= Time.deltaTime;

            if (DelayTime < 0) {
                // Parsed by member name into SeNo in the same way as effects, then played once
                // when the delay runs out.
                SeNo no = (SeNo)(int)Enum.Parse(typeof(SeNo), Data.SE);
                SoundManager.PlaySEWithSeNo(no, 0, 1, false);

                IsFinished = true;
                Data = null;
            }
        }
    }
}
