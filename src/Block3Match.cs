/*
 * Implements one tile of a three-match grid as a Unity component that shows a character icon
 * sprite and animates its own falling and removal. InitBlock must run before CreateBlock, because
 * it sets the shared atlas and parent and fills the list of icons that a block's color indexes.
 * CreateBlock builds a GameObject holding this component and a hidden sprite. Each frame, Update
 * advances the death or fall animation, then eases the transform toward the sum of base, offset
 * and drag positions.
 */
using UnityEngine;

public class Block3Match : MonoBehaviour
{
	public int x;
	public int y;
	public int color;

	public float baseX;
	public float baseY;
	public float offsetX;
	public float offsetY;
	public float dragX;
	public float dragY;

	public bool isDelete;
	public bool isCheck;
	public bool isFall;
	public bool isDead;

	public Transform trans;
	UISprite sprite;

	float fallSpeed;

	const int ObjectDepth = 100;
	const float FallSpeed = 2.0f;
	const float MaxSpeed = 20.0f;
	const float FallBound = 50.0f;

	class CharaData
	{
		public ActorName actorName;
		public string spriteName;
		public CharaData(ActorName _actorName, string _spriteName)
		{
			actorName = _actorName;
			spriteName = _spriteName;
		}
	}

	/// <summary>
	/// 表示するキャラのデータ
	/// </summary>
	static CharaData[] charaData =
		{
			new CharaData(ActorName.LILY, "chara_icon1"),
			new CharaData(ActorName.DASENKA, "chara_icon2"),
			new CharaData(ActorName.RANATE, "chara_icon3"),
			new CharaData(ActorName.SINGH, "chara_icon4"),
			new CharaData(ActorName.ROWE, "chara_icon5"),
			new CharaData(ActorName.ALBERT, "chara_icon6"),

			new CharaData(ActorName.FRITZ, "chara_icon1001"),
			new CharaData(ActorName.GAUDI, "chara_icon1002"),
			new CharaData(ActorName.XENA, "chara_icon1003"),
			new CharaData(ActorName.NUNNALLY, "chara_icon1004"),
			new CharaData(ActorName.POPOTA, "chara_icon1005"),
			new CharaData(ActorName.ECOH, "chara_icon1006"),
			new CharaData(ActorName.KLUGER, "chara_icon1007"),
			new CharaData(ActorName.MISAKI, "chara_icon1008"),
			new CharaData(ActorName.TEODOR, "chara_icon1009"),
			new CharaData(ActorName.TIBERIUS, "chara_icon1010"),
		};

	/// <summary>
	/// ブロック生成時に配置する一覧
	/// </summary>
	static System.Collections.Generic.List<CharaData> blockData = new System.Collections.Generic.List<CharaData>();

	static UIAtlas atlas;
	static Transform parent;

	public static void InitBlock(UIAtlas _atlas, Transform _parent, int MaxColors)
	{
		atlas = _atlas;
		parent = _parent;

		blockData.Clear();
		// Draws random entries and skips repeats until MaxColors distinct icons are chosen, so
		// MaxColors must not exceed the length of charaData or the loop never ends; with MaxColors
		// 5, five different icons are picked in random order.
		while(blockData.Count < MaxColors)
		{
			CharaData chara = charaData[Random.Range(0, charaData.Length)];
			if(!blockData.Contains(chara))
			{
				blockData.Add(chara);
			}
		}
	}

	public static Block3Match CreateBlock(int _x, int _y, int _color, float _baseX, float _baseY, float _offsetX, float _offsetY, float _scale)
	{
		GameObject go = new GameObject("Block");
		if(go == null)
		{
			return null;
		}

		Transform trans = go.transform;
		trans.parent = parent;
		trans.localPosition = new Vector3(_baseX + _offsetX, _baseY + _offsetY, 0);
		trans.localScale = new Vector3(1, 1, 0);

		Block3Match m = go.AddComponent<Block3Match>();
		if(m == null)
		{
			return null;
		}
		m.x = _x;
		m.y = _y;
		m.color = _color;
		m.baseX = _baseX;
		m.baseY = _baseY;
		// Before the game starts, the offsets are dropped so the block sits directly in its slot,
		// and isFall then stays false because offsetY is 0.
		m.offsetX = Puzzle3Match.IsStartGame ? _offsetX : 0;
		m.offsetY = Puzzle3Match.IsStartGame ? _offsetY : 0;
		m.dragX = 0;
		m.dragY = 0;
		m.isDelete = false;
		m.isCheck = false;
		m.isFall = m.offsetY > 0;
		m.isDead = false;

		m.sprite = go.AddComponent<UISprite>();
		if(m.sprite != null)
		{
			m.sprite.atlas = atlas;
			if(blockData != null)
			{
				// The color is an index into blockData, so it must be below the MaxColors given to
				// InitBlock.
				m.sprite.spriteName = blockData[_color].spriteName;
			}
			m.sprite.MakePixelPerfect();
			m.sprite.width = (int)(m.sprite.width * _scale);
			m.sprite.height = (int)(m.sprite.height * _scale);
			m.sprite.depth = ObjectDepth;
			// The sprite starts hidden; Update decides when it becomes visible.
			m.sprite.enabled = false;
		}

		return m;
	}

	public void SetBase(float x, float y)
	{
		baseX = x;
		baseY = y;
	}

	public void SetOffset(float x, float y)
	{
		offsetX = x;
		offsetY = y;
	}

	public void SetDrag(float x, float y)
	{
		dragX = x;
		dragY = y;
	}

	public void AddDrag(float x, float y)
	{
		dragX += x;
		dragY += y;
	}

	public void SetPos(float baseX, float baseY, float offsetX = 0, float offsetY = 0, float dragX = 0, float dragY = 0)
	{
		SetBase(baseX, baseY);
		SetOffset(offsetX, offsetY);
		SetDrag(dragX, dragY);
	}

	public Vector3 GetPos()
	{
		return new Vector3(baseX + offsetX + dragX, baseY + offsetY + dragY, 0);
	}

	void Start()
	{
		// Update reads trans, so it relies on this cache being set here.
		trans = transform;
	}

	void Update()
	{
		if(isDead)
		{
			if(!Puzzle3Match.IsStartGame)
			{
				Destroy(gameObject);
			}
			else
			{
				// A dead block grows by 10% per frame; from scale 1 it passes 1.5 on the fifth
				// frame (about 1.61), then plays a sound, is destroyed and leaves an effect at its
				// position.
				float scale = trans.localScale.x;
				scale *= 1.1f;
				trans.localScale = new Vector3(scale, scale, 0);
				if(scale > 1.5f)
				{
					SoundManager.PlaySEWithSeNo(SeNo.DeathEnemyc, 0, 1, false);
					Destroy(gameObject);
					EffectManager.Create(EffectNo.ef_touch, null, trans.position, "SYSTEM", false);
				}
			}
		}
		else if(isFall)
		{
			if(!Puzzle3Match.IsStartGame)
			{
				offsetY = 0;
				isFall = false;
			}
			else
			{
				// Speed grows by 2 per frame up to 20. When offsetY reaches -50, the fall ends and
				// the offset snaps back to 0.
				fallSpeed += FallSpeed;
				if(fallSpeed > MaxSpeed)
				{
					fallSpeed = MaxSpeed;
				}
				offsetY -= fallSpeed;
				if(offsetY <= -FallBound)
				{
					SoundManager.PlaySEWithSeNo(SeNo.Select, 0, 1, false);
					offsetY = 0;
					fallSpeed = 0;
					isFall = false;
				}
			}
		}

		Vector3 current = trans.localPosition;
		Vector3 target = GetPos();
		// During play each frame covers half the remaining distance, giving an easing motion;
		// before the game starts, factor 1 snaps straight to the target.
		trans.localPosition = Vector3.Lerp(current, target, Puzzle3Match.IsStartGame ? 0.5f : 1);

		if(sprite != null)
		{
			// Blocks still above FieldTop, such as newly spawned ones, stay hidden until they fall
			// into the field.
			sprite.enabled = Puzzle3Match.IsStartGame && trans.localPosition.y < Puzzle3Match.FieldTop;
		}
	}
}
