/*
 * Runs a debug skill viewer. Opening the menu switches GameManager into skill-viewer debug mode
 * and resets the stage and sound pickers. Closing it undoes this and tears down actors, input and
 * the world. LoadStage builds either a free target for the camera or a player actor with three
 * Majin and loaded skills. Each frame, Update moves the target and camera, and in debug control it
 * picks an enemy by mouse click. OnGUI draws an immediate-mode panel that fires skills, toggles
 * enemy AI and invincibility, spawns enemies at a chosen level and kills all enemies.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugMenu : UIBase
{
    /// <summary>
    /// MoveSpeed is added to targetTrans per frame while an arrow key is held. ZoomSpeed is the
    /// per-frame change to CameraManager.CameraLength, which Update clamps to 10..100.
    /// </summary>
    private const float MoveSpeed = 0.5f;
    private const float ZoomSpeed = 1f;

    [SerializeField] private GameObject panelObject;
    [SerializeField] private UILabel sceneLabel;
    [SerializeField] private GameObject pointMarker;
    [SerializeField] private Camera gameCamera;
    /// <summary>
    /// Its fontSize also sets the side of the square rect that each point index label is centred
    /// in.
    /// </summary>
    [SerializeField] private GUIStyle labelStyle;
    [SerializeField] private UILabel seLabel;

    /// <summary>
    /// Scene names shown in sceneLabel; stageIndex wraps at both ends through the left and right
    /// handlers.
    /// </summary>
    private string[] stageScenes;
    private int stageIndex;

    /// <summary>
    /// targetTrans is the object the camera follows in a non-viewer load, and the arrow keys move
    /// it. pointTrans holds the positions whose indices OnGUI labels.
    /// </summary>
    private Transform targetTrans;
    private Transform[] pointTrans;
    private readonly string SkillViewerStage =  "map001_0303";
    /// <summary>
    /// PlayerPos is where the viewer player spawns, turned 180 degrees about Y. EnemyPos is where
    /// every CreateEnemy call spawns.
    /// </summary>
    private readonly Vector3 PlayerPos = new Vector3(2.5f, 0f, 10f);
    private readonly Vector3 EnemyPos = new Vector3(4f, 0f, 2f);

    /// <summary>
    /// playerActor is set only by a viewer load. enemyActor is the enemy last clicked in debug
    /// control, and its skills replace the player's in the panel.
    /// </summary>
    private ZALNETOR_Actor playerActor;
    private ZALNETOR_Actor enemyActor;

    /// <summary>
    /// enemySkillNames holds the combo entries first, as "COMBO n", then the action names. An index
    /// below the combo count is treated as a combo in OnGUI.
    /// </summary>
    private string[] playerSkillNames;
    private string[] enemySkillNames;
    private Vector2 skillScrollPos = new Vector2(0,0);
    /// <summary>
    /// Cast to SeNo for the label and passed to SoundManager; it wraps over 0..185.
    /// </summary>
    private int seIndex;
    private bool pauseMode = false;

    /// <summary>
    /// True means input drives the player. False puts InputManager in debug control, where clicks
    /// select enemies and the skill list is shown.
    /// </summary>
    private bool normalControll = true;
    /// <summary>
    /// These flags are applied to living enemies when toggled and to every enemy spawned later.
    /// </summary>
    private bool invincibleEnemy = false;
    private bool disableAI = false;

    /// <summary>
    /// After Prev or Next, createEnemyName always equals createEnemyList[enemyIndex]. enemyLv wraps
    /// over 0..100 and picks the enemy parameter row.
    /// </summary>
    private ActorName createEnemyName = ActorName.PYOKOPYOKO;
    private int enemyLv = 1;
    private int enemyIndex = 0;

    private readonly ActorName[] createEnemyList =
    {
        ActorName.PYOKOPYOKO,
        ActorName.PYOKOPYOKO_L,
        ActorName.PYOKOPYOKO_2,
        ActorName.SHEEP,
        ActorName.SHEEP_L,
        ActorName.SHEEP_2,
        ActorName.STUMP,
        ActorName.STUMP_L,
        ActorName.BAT,
        ActorName.BAT_L,
        ActorName.CACTUS,
        ActorName.CACTUS_L,
        ActorName.TWINLEAF,
        ActorName.TWINLEAF_L,
        ActorName.TWINLEAF_2,
        ActorName.KOMAINU,
        ActorName.KOMAINU_L,
        ActorName.UNICORN,
        ActorName.UNICORN_L,
        ActorName.SLUG,
        ActorName.SLUG_L,
        ActorName.GOLEM,
        ActorName.GRIFFIN,
        ActorName.SAND_GOLEM,
        ActorName.LOBSTER,
        ActorName.WOLF,
    };

    /// <summary>
    /// Static, so the list outlives this menu instance; each viewer load replaces it.
    /// </summary>
    private static List<Majin> MajinSlot = null;

    public override IEnumerator OnOpenUI()
    {
        // The debug flag is set to the opposite of normalControll so the input state matches the
        // toggle OnGUI shows.
        GameManager.DebugMode = GameManager.DEBUG_MODE.SKILL_VIEWER;
        SingletonBehaviourBase<InputManager>.Instance.IsDebugControllMode = !this.normalControll;

        base.OnOpenUI();
        InitMenu();
        Initialized = true;
        yield break;
    }

    public override IEnumerator OnCloseUI()
    {
        GameManager.DebugMode = GameManager.DEBUG_MODE.NONE;
        base.OnCloseUI();

        // Dropping these references stops Update and OnGUI from touching actors of the world that
        // is cleared below.
        this.targetTrans = null;
        this.pointTrans = null;
        this.playerActor = null;
        this.enemyActor = null;

        ActorManager.Initialize();
        InputManager.GameOff();
        GameManager.ClearWorld();
        yield break;
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
        if(this.playerActor != null)
        {
            // Called every frame while a player actor exists, not only after a skill is used.
            this.playerActor.Status.ResetSP();
        }

        if (targetTrans != null)
        {
            var pos = this.targetTrans.localPosition;
            // Left adds to x and right subtracts; holding left for 3 frames from x 0 gives 1.5.
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                pos.x += MoveSpeed;
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                pos.x -= MoveSpeed;
            }

            // With Shift held, Up and Down zoom instead of moving on z. Up shortens the length by
            // 1 per frame down to 10, and Down lengthens it up to 100; for example 10.5 becomes
            // 9.5 and is clamped to 10.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                float len = CameraManager.CameraLength;
                if (Input.GetKey(KeyCode.UpArrow))
                {
                    if ((len -= ZoomSpeed) < 10f)
                    {
                        len = 10f;
                    }
                }
                else if (Input.GetKey(KeyCode.DownArrow))
                {
                    if ((len += ZoomSpeed) > 100f)
                    {
                        len = 100f;
                    }
                }
                CameraManager.CameraLength = len;
            }
            else if (Input.GetKey(KeyCode.UpArrow))
            {
                pos.z -= MoveSpeed;
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                pos.z += MoveSpeed;
            }

            // localPosition returns a Vector3 copy, so the changed value must be written back.
            this.targetTrans.localPosition = pos;
        }
        
        // Only in debug control does a left click cast a ray from InputManager's game camera.
        if (Input.GetMouseButtonDown(0) && !normalControll)
        {
            if (SingletonBehaviourBase<InputManager>.Instance.GameCamera)
            {
                var ray = SingletonBehaviourBase<InputManager>.Instance.GameCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit info;
                var isHit = Physics.Raycast(ray, out info, float.PositiveInfinity);

                if (isHit)
                {
                    if (info.collider.gameObject.tag == "Enemy")
                    {
                        var targetEnemy = info.collider.gameObject.GetComponent<ZALNETOR_Actor>();
                        // The list is rebuilt only when a different enemy is clicked. With 2
                        // combos and 3 actions it becomes "COMBO 0", "COMBO 1", then the actions
                        // at indices 2 to 4.
                        if(this.enemyActor != targetEnemy)
                        {
                            this.enemyActor = targetEnemy;
                            var comboCnt = enemyActor.AI.AISetting.ActionSetting.ComboSettings.Length;
                            var actionCnt = enemyActor.AI.AISetting.ActionSetting.ActionList.Length;
                            this.enemySkillNames = new string[comboCnt + actionCnt];
                            for (int i = 0; i < comboCnt; i++)
                            {
                                this.enemySkillNames[i] = "COMBO " + i;
                            }
                            for (int i = comboCnt; i < comboCnt+actionCnt; i++)
                            {
                                this.enemySkillNames[i] = enemyActor.AI.AISetting.ActionSetting.ActionList[i-comboCnt];
                            }
                        }
                    }
                    else if (info.collider.gameObject.tag == "Player")
                    {
                        // Clicking the player clears the selection, so the panel goes back to the
                        // player's skill list.
                        this.enemyActor = null;
                    }
                }
            }
        }
    }

    private void OnGUI()
    {
        if (this.gameCamera != null && this.pointTrans != null)
        {
            // Each label is centred on the point's screen position, with y flipped because screen
            // space starts at the bottom and GUI space at the top. At size 20 and screen point
            // (100,50) on a 600-high screen, the rect is (90,540,20,20).
            for (int i = 0; i < this.pointTrans.Length; i++)
            {
                float size = this.labelStyle.fontSize;

                var sc = gameCamera.WorldToScreenPoint(this.pointTrans[i].position);
                var r = new Rect(sc.x - size / 2, Screen.height - sc.y - size / 2, size, size);
                GUI.contentColor = Color.white;
                GUI.Label(r, "[" + i + "]", this.labelStyle);
            }
        }

        if (this.playerActor != null && this.playerSkillNames != null)
        {
            // The panel is not drawn until the game status reaches GAME, for example while
            // LoadStage is still waiting.
            if (GameManager.GameStatus != GameManager.EnumGameStatus.GAME)
            {
                return;
            }

            var nameBtnWidth = 180f;
            var scrollHeight = 150f;

            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
            GUILayout.BeginVertical("box", GUILayout.Width(nameBtnWidth + 20f));
            if (GUILayout.Button("終了", GUILayout.Height(25f)))
            {
                GameManager.GoToMyMenu("HomeMenu");
                // Returning ends this frame's drawing, since the world is being left.
                return;
            }

            GUILayout.BeginHorizontal();
            this.pauseMode =  GUILayout.Toggle(this.pauseMode, "ポーズする", GUILayout.Width(nameBtnWidth/2));
            var sw = GUILayout.Toggle(this.normalControll, "通常操作", GUILayout.Width(nameBtnWidth/2));
            // On a change, normal control gives the player actor to InputManager; debug control
            // detaches input from every actor.
            if (sw != this.normalControll)
            {
                SingletonBehaviourBase<InputManager>.Instance.IsDebugControllMode = !sw;
                this.normalControll = sw;
                if (this.normalControll)
                {
                    SingletonBehaviourBase<InputManager>.Instance.SetActor(this.playerActor);
                }
                else
                {
                    SingletonBehaviourBase<InputManager>.Instance.SetActor(null);
                }
            }
            GUILayout.EndHorizontal();

            // The skill list appears only in debug control, and it lists the selected enemy's
            // skills when one is set, otherwise the player's.
            if (!this.normalControll)
            {
                if (this.enemyActor)
                {
                    this.skillScrollPos = GUILayout.BeginScrollView(this.skillScrollPos, GUILayout.Width(nameBtnWidth + 30), GUILayout.Height(scrollHeight + 50));
                    for (int i = 0; i < this.enemySkillNames.Length; i++)
                    {
                        if (GUILayout.Button(this.enemySkillNames[i], GUILayout.Width(nameBtnWidth)))
                        {
                            if (this.enemyActor != null)
                            {
                                Debug.Log(""+this.enemySkillNames[i]);
                                // Combo indices start that combo against the player; the rest run
                                // the action by name.
                                if (i < enemyActor.AI.AISetting.ActionSetting.ComboSettings.Length)
                                {
                                    this.enemyActor.AI.ComboAI.TargetEnemy = this.playerActor;
                                    this.enemyActor.AI.ComboAI.StartCombo(i, true);
                                }
                                else
                                {
                                    this.enemyActor.Attack.Do(this.enemySkillNames[i]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.skillScrollPos = GUILayout.BeginScrollView(this.skillScrollPos, GUILayout.Width(nameBtnWidth+30), GUILayout.Height(scrollHeight+50));
                    for (int i = 0; i < this.playerSkillNames.Length; i++)
                    {
                        if (GUILayout.Button(this.playerSkillNames[i], GUILayout.Width(nameBtnWidth)))
                        {
                            if (this.playerActor != null)
                            {
                                this.playerActor.Attack.Do(this.playerSkillNames[i]);
                            }
                        }
                    }
                }
                GUILayout.EndScrollView();
            }

            GUILayout.BeginHorizontal();
            // Each toggle acts on living enemies at once and stores the state for later spawns.
            sw = GUILayout.Toggle(this.disableAI, "AI無効", GUILayout.Width(nameBtnWidth/2));
            if (sw != this.disableAI)
            {
                this.SwitchEnemyAI(sw);
                this.disableAI = sw;
            }
            sw = GUILayout.Toggle(this.invincibleEnemy, "敵無敵", GUILayout.Width(nameBtnWidth/2));
            if (sw != this.invincibleEnemy)
            {
                this.SwitchInvincibleEnemy(sw);
                this.invincibleEnemy = sw;
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            // Prev at index 0 wraps to the last entry, and Next past the last wraps to 0.
            if (GUILayout.Button("Prev", GUILayout.Height(25f)))
            {
                this.enemyIndex--;
                if(this.enemyIndex < 0)
                {
                    this.enemyIndex = this.createEnemyList.Length - 1;
                }
                this.createEnemyName = this.createEnemyList[this.enemyIndex];
            }
            if (GUILayout.Button("Next", GUILayout.Height(25f)))
            {
                this.enemyIndex++;
                if (this.enemyIndex >= this.createEnemyList.Length)
                {
                    this.enemyIndex = 0;
                }
                this.createEnemyName = this.createEnemyList[this.enemyIndex];
            }
            if (GUILayout.Button("敵全滅", GUILayout.Height(25f)))
            {
                this.DestoryAllEnemy();
            }
            GUILayout.EndHorizontal();

            // The button shows the selected enemy's name and spawns it.
            if (GUILayout.Button(this.createEnemyName.ToString(), GUILayout.Width(200f), GUILayout.Height(25f)))
            {
                this.CreateEnemy(this.createEnemyName);
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("敵LV " + this.enemyLv.ToString());
            if (GUILayout.Button("-", GUILayout.Height(25f)))
            {
                // The level wraps: "-" at 0 gives 100, and "+" at 100 gives 0.
                this.enemyLv--;
                if(this.enemyLv < 0)
                {
                    this.enemyLv = 100;
                }
            }
            if (GUILayout.Button("+", GUILayout.Height(25f)))
            {
                this.enemyLv++;
                if (this.enemyLv > 100)
                {
                    this.enemyLv = 0;
                }
            }
            GUILayout.EndHorizontal();



            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// The scene list is built from file names only when paths is non-empty. The stage and sound
    /// labels are then refreshed, and AutoPlayMode is set to its manual setting.
    /// </summary>
    private void InitMenu()
    {
        string[] paths = null;
        this.stageScenes = null;
        if (paths != null && paths.Length > 0)
        {
            this.stageScenes = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                this.stageScenes[i] = Path.GetFileNameWithoutExtension(paths[i]);
            }
        }
        this.stageIndex = 0;
        this.SetStageName();

        this.seIndex = 0;
        this.SetSEName();

        AutoPlayMode.Setting = AutoPlayMode.ManualSetting;
    }

    /// <summary>
    /// Skill names are the .asset file names found recursively under the project's
    /// AssetBundles/Skill/Player folder, or null when none are found. Directory.GetFiles throws if
    /// that folder is missing. Attack data, three weapons and a 0.8 grey ambient light are then set
    /// up.
    /// </summary>
    private void InitViewer()
    {
        var skillPath = Application.dataPath + "/AssetBundles/Skill/Player";
        var paths = Directory.GetFiles(skillPath, "*.asset", SearchOption.AllDirectories);
        this.playerSkillNames = null;
        if (paths.Length > 0)
        {
            this.playerSkillNames = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                this.playerSkillNames[i] = Path.GetFileNameWithoutExtension(paths[i]);
            }
        }

        SingletonBehaviourBase<AttackDataManager>.Instance.LoadAll();
        List<string> weaponList = new List<string>();
        weaponList.Add("Weapon00001");    //ハンマー
        weaponList.Add("Weapon00008");    //ソード
        weaponList.Add("Weapon00028");    //ボウ
        SingletonBehaviourBase<WeaponManager>.Instance.Load(weaponList);

        float sc = 0.8f;
        RenderSettings.ambientLight = new Color(sc, sc, sc);
    }

    private void SetStageName()
    {
        // Does nothing when the label or the scene list is absent.
        if (this.sceneLabel != null && this.stageScenes != null)
        {
            this.sceneLabel.text = this.stageScenes[this.stageIndex];
        }
    }

    /// <summary>
    /// Shows the loading screen, hides the panel, starts the game with LILY and removes the object
    /// named "Generator(E)" if it exists. A non-viewer load reuses or creates the camera target. A
    /// viewer load spawns the player, then waits a frame at a time until the status is GAME.
    /// </summary>
    private IEnumerator LoadStage(string name,bool isViewer = false)
    {
        UIManager.ShowNowLoading();
        if(this.panelObject != null)
        {
            this.panelObject.SetActive(false);
        }
        GameManager.Initialize(0, ActorName.LILY);
        var gen = GameObject.Find("Generator(E)");
        if(gen != null)
        {
            Destroy(gen);
        }
        
        if (!isViewer)
        {
            if (this.targetTrans == null)
            {
                this.targetTrans = GameManager.CreateWorldObject().transform;
            }

            CameraManager.SetTargetTrans(this.targetTrans);
        }
        else
        {
            var rot = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            this.playerActor = ActorManager.CreateActor(ActorName.LILY, ActorType.PLAYER, scale: 1f, pos: PlayerPos, rot: rot);
            if (this.playerActor != null)
            {
                CameraManager.SetTargetTrans(this.playerActor.MyTransform);

                // Input starts detached, and the game and HUD cameras are looked up by object
                // name.
                if (SingletonBehaviourBase<InputManager>.Instance != null)
                {
                    SingletonBehaviourBase<InputManager>.Instance.SetActor(null);
                    SingletonBehaviourBase<InputManager>.Instance.SetGameCamera(GameObject.Find("GameCamera").GetComponent<Camera>());
                    SingletonBehaviourBase<InputManager>.Instance.SetHUDCamera(GameObject.Find("HUDCamera").GetComponent<Camera>());
                }
                this.playerActor.PartsChange.CreateBody(ActorName.LILY, false);
                MajinSlot = new List<Majin> {
                    new Majin(1, WEAPON_TYPE.HAMMER, 6, "Majin1", "HammerSkillA", 0, 10f, WEAPON_ATTRIBUTION.NONE, 1.0f),
                    new Majin(1, WEAPON_TYPE.SWORD, 6, "Majin1", "SwordSkillA", 0, 10f, WEAPON_ATTRIBUTION.NONE, 1.0f),
                    new Majin(1, WEAPON_TYPE.BOW, 6, "Majin1", "BowSkillA", 0, 10f, WEAPON_ATTRIBUTION.NONE, 1.0f),
               };
                this.playerActor.Status.SetMajinSlot(MajinSlot);
            }

            // Assigned even when actor creation returned null.
            GameManager.PlayerActor = this.playerActor;

            this.InitViewer();
        }

        // Yielding null polls once per frame until the game status reaches GAME.
        while(GameManager.GameStatus != GameManager.EnumGameStatus.GAME)
        {
            yield return null;
        }

        UIManager.HideNowLoading();
        yield break;
    }

    private void CreateEnemy(ActorName _enemy)
    {
        // Each new enemy gets the current AI and invincibility settings. Invincibility is
        // float.MaxValue when on and 0 when off. Parameters are looked up by the enemy's parameter
        // name and enemyLv, and applied only if found.
        var eActor = ActorManager.CreateActor(_enemy, ActorType.ENEMY, scale: 1f, pos: EnemyPos);
        if (eActor != null)
        {
            var invincible = this.invincibleEnemy ? float.MaxValue : 0f;
            eActor.Status.SetInvincibleTime(invincible);
            var ai = eActor.GetComponent<ZALNETOR_AI>();
            if(ai != null)
            {
                ai.DisableAI = this.disableAI;
            }

            var param = SingletonBehaviourBase<EnemyParamManager>.Instance.GetData(eActor.Status.useEnemyParamName, this.enemyLv);
            if(param != null)
            {
                eActor.Status.SetParamForEnemy( param);
            }
        }
    }

    private void DestoryAllEnemy()
    {
        var actorList = ActorManager.GetActorList(ActorType.ENEMY);
        foreach (var actor in actorList)
        {
            // Dead enemies are skipped, and the living ones have HP set to 0.
            if (!actor.Status.IsAlive)
            {
                continue;
            }
            actor.Status.HP = 0f;
        }
    }

    private void SwitchEnemyAI(bool _sw)
    {
        var actorList = ActorManager.GetActorList(ActorType.ENEMY);
        foreach(var actor in actorList)
        {
            // Only living enemies are changed.
            if (!actor.Status.IsAlive)
            {
                continue;
            }
            var ai = actor.GetComponent<ZALNETOR_AI>();
            if (ai != null)
            {
                ai.DisableAI = _sw;
            }
        }
    }

    private void SwitchInvincibleEnemy(bool _sw)
    {
        var actorList = ActorManager.GetActorList(ActorType.ENEMY);
        foreach (var actor in actorList)
        {
            if (!actor.Status.IsAlive)
            {
                continue;
            }
            var invincible = _sw ? float.MaxValue : 0f;
            actor.Status.SetInvincibleTime(invincible);
        }
    }

    /// <summary>
    /// Same as SwitchInvincibleEnemy, but for player actors.
    /// </summary>
    private void SwitchInvinciblePlayer(bool _sw)
    {
        var actorList = ActorManager.GetActorList(ActorType.PLAYER);
        foreach (var actor in actorList)
        {
            if (!actor.Status.IsAlive)
            {
                continue;
            }
            var invincible = _sw ? float.MaxValue : 0f;
            actor.Status.SetInvincibleTime(invincible);
        }
    }
    
    public void OnclickedSceneButton()
    {
        // Without a scene list there is nothing to load.
        if (this.stageScenes == null)
        {
            return;
        }
        this.StartCoroutine(this.LoadStage(this.stageScenes[this.stageIndex]));
    }

    public void OnClickedSceneLeft()
    {
        if (this.stageScenes != null)
        {
            // With 3 scenes, moving left from index 0 goes to -1 and wraps to 2.
            if ((this.stageIndex -= 1) < 0)
            {
                this.stageIndex = this.stageScenes.Length - 1;
            }
        }
        this.SetStageName();
    }

    public void OnClickedSceneRight()
    {
        if (this.stageScenes != null)
        {
            if ((this.stageIndex += 1) > this.stageScenes.Length - 1)
            {
                this.stageIndex = 0;
            }
        }
        this.SetStageName();
    }

    public void OnClickedSkillButton()
    {
    }
    
    public void OnClickedBackButton()
    {
        UIManager.NextScene("HomeMenu");
    }

    private void SetSEName()
    {
        if(this.seLabel != null)
        {
            // Enum ToString gives the SeNo member name, or the plain number when no member has
            // that value.
            this.seLabel.text = ((SeNo)this.seIndex).ToString();
        }
    }

    public void OnclickedSEButton()
    {
        SoundManager.PlaySEWithNo(this.seIndex);
    }

    public void OnClickedSELeft()
    {
        // The index wraps over 0..185 in both directions.
        if ((this.seIndex -= 1) < 0)
        {
            this.seIndex = 185;
        }
        this.SetSEName();
    }

    public void OnClickedSERight()
    {
        if ((this.seIndex += 1) > 185)
        {
            this.seIndex = 0;
        }
        this.SetSEName();
    }

    public void OnClickedAvatarButton()
    {
        UIManager.NextScene("AvatarTestMenu");
    }

    public void OnClickedTipsButton()
    {
        UIManager.NextScene("TipsTestMenu");
    }
}
