/*
 * Builds and runs a scrolling credits screen. On open, it instantiates one copy of a prefab per
 * entry in a fixed table, stacks the copies downward under a grid transform by each entry's
 * offset, and shows either a text label or a sprite on each. Update then moves the view transform
 * upward at a fixed speed, keeping the panel's clip offset in step, and pauses while the mouse
 * button is held or a touch is present and for a few seconds afterwards. Clicking the content
 * repeatedly switches to a puzzle mode that moves the view past the end of the list, turns off
 * dragging and starts the puzzle. Start must cache the view panel before SetScrollView runs, and
 * CreateCreditData sets the scroll limit and the timer that Update relies on.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class CreditMenu : UIBase
{
	/// <summary>
	/// Units per second added to the view's local y while auto-scrolling; one second of scrolling
	/// moves the list 54 units.
	/// </summary>
	private const float ScrollSpeed = 54f;
	/// <summary>
	/// Seconds of pause, after the credits are built and after the last press or touch, before
	/// auto-scroll resumes.
	/// </summary>
	private const float ScrollStopTime = 3f;

	/// <summary>
	/// Vertical gaps subtracted from the running y before each entry is placed: a normal line gap,
	/// a smaller gap for parenthetical lines, a section gap, a header gap, and a 2-unit gap that
	/// puts an entry almost on the same row as the one before it.
	/// </summary>
	private const float _offset = 30f;
	private const float _offsetp = 25f;
	private const float _offsetm = 60f;
	private const float _offseth = 100f;
	private const float _offsetc = 2f;

	/// <summary>
	/// Font sizes written to UILabel.fontSize for text entries.
	/// </summary>
	private const int _hdrSiz = 28;
	private const int _mngSiz = 24;
	private const int _msgSiz = 22;
	private const int _prnSiz = 16;
	private const int _copySiz = 20;

	[SerializeField]
	private GameObject contentPrefab;
	[SerializeField]
	private Transform gridTrans;
	[SerializeField]
	private Transform viewTrans;
	/// <summary>
	/// Started by OnClickedContent once enough clicks have been counted.
	/// </summary>
	[SerializeField]
	private Puzzle3Match puzzle;
	/// <summary>
	/// Atlas given to sprite entries whose atlas string is anything other than "title"; "title"
	/// entries keep the prefab sprite's own atlas.
	/// </summary>
	[SerializeField]
	private UIAtlas systemAtlas;

	// data
	private enum AdjustType
	{
		/// <summary>
		/// For labels this selects the NGUI text alignment; for sprites it selects an x of -190,
		/// 190 or 0.
		/// </summary>
		LEFT,
		RIGHT,
		CENTER
	}
	
	private enum ColorType
	{
		/// <summary>
		/// The integer value of each member indexes the colors array, so the member order must
		/// match that array.
		/// </summary>
		HEADER,
		MANAGER,	
		MESSAGE,
	}

	/// <summary>
	/// Indexed by (int)ColorType, so it needs at least one entry per ColorType member; all three
	/// entries are black, so every label is drawn black whatever its ColorType.
	/// </summary>
	private Color[] colors = new Color[]
	{
		new Color(0f, 0f, 0f),
		new Color(0f, 0f, 0f),
		new Color(0f, 0f, 0f)
	};

	/// <summary>
	/// One row of the credits: a text entry when label is set, a sprite entry when sprite is set.
	/// CreateCreditData checks the label first, so the label wins if both are set.
	/// </summary>
	private class CreditData
	{
		public AdjustType adjust;
		/// <summary>
		/// Distance below the previous entry; it is subtracted from the running y before this entry
		/// is placed.
		/// </summary>
		public float offset;
		public ColorType color;
		public int size;
		public string label;
		/// <summary>
		/// Only compared against "title"; any other value, including null, selects systemAtlas.
		/// </summary>
		public string atlas;
		public string sprite;
		/// <summary>
		/// Uniform local scale applied after the sprite is made pixel perfect.
		/// </summary>
		public float scale;
		/// <summary>
		/// When true, the sprite gets depth 101, its SphereCollider is enabled and its
		/// UIDragScrollView is stored for puzzle mode.
		/// </summary>
		public bool button;

		/// <summary>
		/// Text constructor; atlas stays null and scale stays 0, neither of which the label path
		/// reads.
		/// </summary>
		public CreditData(AdjustType _adjust, float _offset, ColorType _color, int _size, string _label)
		{
			adjust = _adjust;
			offset = _offset;
			color = _color;
			size = _size;
			label = _label;
			sprite = null;
			button = false;
		}

		/// <summary>
		/// Sprite constructor; label is null, so CreateCreditData takes the sprite branch, and
		/// color and size keep their defaults.
		/// </summary>
		public CreditData(AdjustType _adjust, float _offset, string _atlas, string _sprite, float _scale, bool _button = false)
		{
			adjust = _adjust;
			offset = _offset;
			label = null;
			atlas = _atlas;
			sprite = _sprite;
			scale = _scale;
			button = _button;
		}
	}

	/// <summary>
	/// True once scrollTimer has counted down to zero or below.
	/// </summary>
	private bool canScroll
	{
		get { return scrollTimer <= 0f; }
	}

	/// <summary>
	/// Entries are laid out top to bottom in array order, and the last entry also receives the drag
	/// collider. Character rows use three entries: a LEFT label, a LEFT sprite 28 units lower, and
	/// a RIGHT label only 2 units lower, so the right-hand name lines up with the icon.
	/// </summary>
	private CreditData[] creditData =
	{
		new CreditData(AdjustType.CENTER, _offseth, "title", "logos", 1f),
		new CreditData(AdjustType.CENTER, _offseth+150f, ColorType.HEADER, _hdrSiz, "キャスト"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _msgSiz, "リリー"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "青木 花"),
		
		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ダーシェンカ・イサヤマ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon2", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "石川 美保"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ラネット・ステルツィア"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon3", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "上野 まどか"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "シン・カミヅキ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon4", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "大西 健太"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ノエル・ロウ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon5", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "岡本 ひかり"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "アルベルト・ヴェルフェン"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon6", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "川口 正人"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _msgSiz, "ポポタ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1005", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "北村 千夏"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "フリッツ・オットーリンク"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1001", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "久保 翔"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ジーナ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1003", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "小池 彩乃"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ナナリー"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1004", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "坂本 みのり"),
		
		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ガウディ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1002", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "柴田 剛"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _msgSiz, "クルーガー・ハイスヴァルム"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1007", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "杉本 陽介"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ミサキ・シェガー"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1008", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "高橋 茜"),
		
		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "ティベリウス・M・グラーナIII世"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1010", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "田中 誠一"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "テオドール・マルヴェイ"),
		new CreditData(AdjustType.LEFT, 28f, "system", "chara_icon1009", 0.5f),
		new CreditData(AdjustType.RIGHT, _offsetc, ColorType.MESSAGE, _msgSiz, "千葉 浩"),

		new CreditData(AdjustType.CENTER, _offseth, ColorType.HEADER, _hdrSiz, "株式会社NTTドコモ"),
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "エグゼグティブプロデューサー"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "土屋 和夫"),
		
		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _mngSiz, "プロデューサー"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "中島 亮太"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "西田 聡"),

		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _msgSiz, "エンジニア"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "野口 大輔"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "橋本 恵"),
		
		new CreditData(AdjustType.CENTER, _offseth, ColorType.HEADER, _hdrSiz, "DEVELOPMENT STAFF"),
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "キャラクターデザイン"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ミナセ"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "コンセプトアート"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "平野 沙織"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "ディレクション・プランニング"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "福井 隆之"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "藤本 由美"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "星野 愛美"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "松井 和也"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "三浦 義人"),
		
		new CreditData(AdjustType.LEFT, _offset, ColorType.MANAGER, _mngSiz, "エンジニア"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "福井 隆之"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "宮崎 健二"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "村上 勝"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "安田 光二郎"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "山口 正樹"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "吉川 信也"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "和田 早苗"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "今井 拓海"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "内田 裕太"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "遠山 航平"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "榎本 孝平"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "シナリオ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "秋山 ゆりえ"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(studio kaede)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "星野 愛美"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "白井 陽菜"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "アートディレクション"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "新井 拓真"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "2Dデザイン"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "関口 里奈"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "早川 まゆ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "黒田 蒼"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "桜井 結衣"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "長谷 智子"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "菊地 昭太"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社ノースパレット)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "南海デザインセンター こもれび"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社ブルーステップ)"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "3Dデザイン"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "浅野 進"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "堀 美里"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "松田 京香"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "原口 駿"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "Markus Eldin Holt"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "小野寺 拓"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(有限会社アトリエミント)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "岩田 浩二"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(有限会社アトリエミント)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "片山 直樹"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(有限会社アトリエミント)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "金田 悠真"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社レッドフォージ)"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "マップデザイン"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "松井 和也"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "堀 美里"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "Markus Eldin Holt"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "魔神デザイン"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "tenri"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "風見ミオ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "高瀬リョウジ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "滝 静香"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "はるなつきこ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "森ほたる"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ゆずり"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "月野ことり"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "浜ユウナ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "杉浦ショウタ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "シロガネ藤"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "西園寺蓮"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ハグルマノート"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "甘夏みかん"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ryo42"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ツタバミドリ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "nalu"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ハヤテ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "SEI"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "みずき"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "株式会社スカイアーチ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "株式会社コアブリッジ"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "背景"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "平野 沙織"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "株式会社ムーンゲート"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "ムービー"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ナイン"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "サウンドエフェクト"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "二階堂拓"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "キャスティング・製作"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "梅田 直人"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "荒木 慎吾"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社Bright Echo)"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "録音スタジオ"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "スタジオミナト"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "音響監督"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "大野 康平"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(有限会社ゼットツー)"),

		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "石田 晃"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社Bright Echo)"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "録音"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "藤原 祥子"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "前田 隆"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "音楽"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "水野 里美"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社BLUE WAVE AUDIO)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "植田 竜也"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社ハイパーリーフ)"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "サウンドディレクション"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "栗原 学"),
		
		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "スペシャルサンクス"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "株式会社K9B M"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "ベリファイ株式会社"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "篠原 和彦"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(有限会社アトリエミント)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "青山 俊介"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社ノースパレット)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "小松 達郎"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社スカイアーチ)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "笠原 健吾"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社スカイアーチ)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "沢田 圭"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社レッドフォージ)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "佐野 光太"),
		new CreditData(AdjustType.RIGHT, _offsetp, ColorType.MESSAGE, _prnSiz, "(株式会社Bright echo)"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _mngSiz, "All Valnovan staff members"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "企画・原案"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "大森 正志"),

		new CreditData(AdjustType.LEFT, _offsetm, ColorType.MANAGER, _mngSiz, "プロデュース"),
		new CreditData(AdjustType.RIGHT, _offset, ColorType.MESSAGE, _msgSiz, "栗原 学"),

		new CreditData(AdjustType.CENTER, 150f, ColorType.HEADER, _hdrSiz, "配信"),
		new CreditData(AdjustType.CENTER, 80f, "title", "elsanor", 0.5f),

		new CreditData(AdjustType.CENTER, 150f, ColorType.HEADER, _hdrSiz, "企画・開発"),
		new CreditData(AdjustType.CENTER, 140f, "title", "valnovan", 0.5f, true),

		new CreditData(AdjustType.CENTER, 200f, "title", "copyright", 1f),

	};

	#region NGUI Methods

	/// <summary>
	/// Plays the cancel effect, closes the overlay named "Overlay" and switches back to the home
	/// BGM, replacing the theme started in OnOpenUI.
	/// </summary>
	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1f, false);
		UIManager.CloseOverlay( "Overlay" );
		SoundManager.PlayBGM(BgmNo.HOME, 0, 0.0f, 1f, 1f, 0.0f, 1f, 0.0f);
	}

	/// <summary>
	/// Highest local y that auto-scroll may reach; set by CreateCreditData from the total list
	/// height.
	/// </summary>
	private float maxScrollY;
	/// <summary>
	/// Counts down each frame and is reset to ScrollStopTime by any press or touch; scrolling runs
	/// only once it reaches zero.
	/// </summary>
	private float scrollTimer;

	/// <summary>
	/// Collider added to the last entry so that it covers the whole list; disabled when puzzle mode
	/// starts.
	/// </summary>
	private BoxCollider dragCollier;
	/// <summary>
	/// Taken from the button sprite entry; disabled when puzzle mode starts.
	/// </summary>
	private UIDragScrollView dragView;

	private bool isPuzzleMode;
	/// <summary>
	/// Clicks since the screen opened; OnOpenUI resets it to 0.
	/// </summary>
	private int puzzleCount;

	/// <summary>
	/// Each click adds one to the count. From the seventh click on, every click calls
	/// puzzle.Initialize, but only the first of those performs the one-time switch. Clicks 1 to 6
	/// do nothing else, click 7 switches and initializes, and click 8 initializes again.
	/// </summary>
	public void OnClickedContent()
	{
		puzzleCount++;

		if (puzzleCount >= 7)
		{
			if (!isPuzzleMode)
			{
				isPuzzleMode = true;

				// Puts the view 510 units past maxScrollY, beyond the clamp Update applies; it
				// stays there because Update stops scrolling once isPuzzleMode is true.
				SetScrollView(maxScrollY+510f);

				if (dragCollier != null)
				{
					// With the collider and drag view off, the list can no longer be dragged while
					// the puzzle is shown.
					dragCollier.enabled = false;
				}

				if (dragView != null)
				{
					dragView.enabled = false;
				}
			}

			if (puzzle != null)
			{
				puzzle.Initialize(Puzzle3Match.GameType.Match);
			}
		}
	}

	#endregion

	/// <summary>
	/// Walks creditData in order with y starting at 0 and moving downward. For each entry it
	/// subtracts the offset, instantiates the prefab under gridTrans at that y, hides both the
	/// Label and Sprite children, then enables and fills whichever one the entry uses. For example,
	/// the first entry (offset 100) lands at y -100 and the second (offset 100+150) at y -350.
	/// </summary>
	private void CreateCreditData()
	{
		float yPos = 0f;
		
		for (int i=0; i<creditData.Length; i++)
		{
			CreditData data = creditData[i];

			yPos -= data.offset;

			GameObject go = Instantiate(contentPrefab) as GameObject;

			if (go != null)
			{
				go.SetActive(true);
				// Setting transform.parent keeps the world transform, so the local position and
				// scale are assigned right after it.
				go.transform.parent = gridTrans;
				go.transform.localPosition = new Vector3(0f, yPos, 0f);
				go.transform.localScale = new Vector3(1f, 1f, 1f );

				Transform labelTrans = go.transform.FindChild("Label");
				Transform spriteTrans = go.transform.FindChild("Sprite");
			
				// Both children start hidden, so an entry whose data or components are missing
				// shows nothing.
				if (labelTrans != null)
				{
					labelTrans.gameObject.SetActive(false);
				}

				if (spriteTrans != null)
				{
					spriteTrans.gameObject.SetActive(false);
				}

				// The label branch is checked first, so an entry with a label never reaches the
				// sprite branch.
				if (!string.IsNullOrEmpty(data.label) && labelTrans != null)
				{
					UILabel l = labelTrans.GetComponent<UILabel>();

					if (l != null)
					{
						labelTrans.gameObject.SetActive(true);

						l.text = data.label;
						// The ColorType value cast to int picks the color from colors.
						l.color = colors[(int)data.color];
						l.fontSize = data.size;

						switch (data.adjust)
						{
						case AdjustType.LEFT:
							l.alignment = NGUIText.Alignment.Left;
							break;
						case AdjustType.RIGHT:
							l.alignment = NGUIText.Alignment.Right;
							break;
						case AdjustType.CENTER:
							l.alignment = NGUIText.Alignment.Center;
							break;
						}
					}
				}
				else if (!string.IsNullOrEmpty(data.sprite) && spriteTrans != null)
				{
					UISprite s = spriteTrans.GetComponent<UISprite>();

					if (s != null)
					{
						spriteTrans.gameObject.SetActive(true);

						// A "title" entry keeps the atlas already on the prefab's sprite; anything
						// else uses systemAtlas.
						s.atlas = data.atlas == "title" ? s.atlas : systemAtlas;
						s.spriteName = data.sprite;
						// The sprite is resized to its native size first, and the entry's scale is
						// then set on the transform.
						s.MakePixelPerfect();
						s.cachedTransform.localScale = new Vector3(data.scale, data.scale, data.scale );

						// Only x is changed; the child's y and z from the prefab are kept.
						Vector3 vec = s.cachedTransform.localPosition;
						switch (data.adjust)
						{
						case AdjustType.LEFT:
							vec.x = -190f;
							break;
						case AdjustType.RIGHT:
							vec.x = 190f;
							break;
						case AdjustType.CENTER:
							vec.x = 0f;
							break;
						}
						s.cachedTransform.localPosition = vec;
					}

					// Runs even when the UISprite was not found, so the collider and drag view can
					// still be picked up.
					if (data.button)
					{
						if (s != null)
						{
							s.depth = 101;
						}

						SphereCollider c = spriteTrans.GetComponent<SphereCollider>();

						if (c != null)
						{
							c.enabled = true;
						}

						// If several entries had button set, the last one would win; the table has
						// one.
						dragView = spriteTrans.GetComponent<UIDragScrollView>();
					}
				}
			}

			// After the last entry, yPos holds the negative total height. The collider center y is
			// -yPos/2 + 615 and its height is -yPos + 100; for example, a final yPos of -5000
			// gives a center of 3115 and a height of 5100.
			if (i == creditData.Length-1)
			{
				dragCollier = go.AddComponent<BoxCollider>();

				if (dragCollier != null)
				{
					dragCollier.center = new Vector3(0f, (-yPos/2f)+(480f+135f), 0f);
					dragCollier.size = new Vector3(640f, (-yPos+_offseth), 0f);
				}
			}
		}

		// The scroll limit is the total height minus 1376; a final yPos of -5000 gives 3624. The
		// timer is then set so the list waits ScrollStopTime seconds before it starts moving.
		maxScrollY = -yPos-1376f;
		scrollTimer = ScrollStopTime;
	}

	/// <summary>
	/// Sets the panel depth to 92, resets the puzzle click state, builds the entries, starts the
	/// main theme and then returns the base class's enumerator.
	/// </summary>
	public override IEnumerator OnOpenUI()
	{
		UIPanel p = GetComponent<UIPanel>();

		if (p != null)
		{
			p.depth = 92;
		}

		isPuzzleMode = false;
		puzzleCount = 0;

		CreateCreditData();

		SoundManager.PlayBGM(BgmNo.MAIN_THEME, 0, 0.0f, 1f, 1f, 0.0f, 1f, 0.0f);

		return base.OnOpenUI();
	}

	private UIPanel viewPanel;

	/// <summary>
	/// Caches the UIPanel on viewTrans; SetScrollView dereferences it on every call.
	/// </summary>
	protected override void Start()
	{
		viewPanel = viewTrans.gameObject.GetComponent<UIPanel>();
	}

	/// <summary>
	/// Holding mouse button 0 or having any touch resets the timer every frame, so scrolling
	/// resumes only ScrollStopTime seconds after the input ends. While scrolling, y grows by
	/// deltaTime × 54 and is capped at maxScrollY; at 60 frames per second that is about 0.9 units
	/// per frame.
	/// </summary>
	protected override void Update()
	{
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			scrollTimer = ScrollStopTime;
		}

		if (scrollTimer > 0f)
		{
			scrollTimer -= Time.deltaTime;
		}

		if(canScroll && !isPuzzleMode)
		{
			float altPosY = viewTrans.localPosition.y;

			altPosY += Time.deltaTime * ScrollSpeed;

			// The check only limits upward movement, so a view dragged past maxScrollY is pulled
			// back to it on the next scrolling frame.
			if ( altPosY > maxScrollY )
			{
				altPosY = maxScrollY;
			}

			SetScrollView(altPosY);
		}
	}

	/// <summary>
	/// Moves the view to y and sets the panel's clip offset to (0, -y + 20), so the clip region
	/// shifts opposite to the content and the visible window stays put; y = 100 gives a clip offset
	/// of (0, -80).
	/// </summary>
	private void SetScrollView( float y )
	{
		Vector3 scrollPos = viewTrans.localPosition;
		scrollPos.y = y;
		viewTrans.localPosition = scrollPos;

		Vector2 fieldPos = new Vector2(0f, -scrollPos.y+20f);
		viewPanel.clipOffset = fieldPos;
	}
}
