/*
 * Keeps one persistent object that creates five data models, exposes them through static
 * properties, releases them on destroy, and runs coroutines for code that has no MonoBehaviour of
 * its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModelManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; every static accessor and helper dereferences it, so all need that
	/// Awake to have run.
	/// </summary>
	private static ModelManager _instance = null;
	public static ModelManager Instance
	{
		get
		{
			return _instance;
		}
	}

	protected static Transform _Transform;

	/* unityのインスペクタから設定 */
	public UserDataModel userDataModel;
	public MenuDataModel menuDataModel;
	public GameDataModel gameDataModel;
	public APIDataModel apiDataModel;
	public MasterDataModel masterDataModel;

	public static UserDataModel UserDataModel
	{
		get
		{
			return _instance.userDataModel;
		}
		set
		{
			_instance.userDataModel = value;
		}
	}
	public static MenuDataModel MenuDataModel
	{
		get
		{
			return _instance.menuDataModel;
		}
		set
		{
			_instance.menuDataModel = value;
		}
	}
	public static GameDataModel GameDataModel
	{
		get
		{
			return _instance.gameDataModel;
		}
		set
		{
			_instance.gameDataModel = value;
		}
	}
	public static APIDataModel APIDataModel
	{
		get
		{
			return _instance.apiDataModel;
		}
		set
		{
			_instance.apiDataModel = value;
		}
	}
	public static MasterDataModel MasterDataModel
	{
		get
		{
			return _instance.masterDataModel;
		}
		set
		{
			_instance.masterDataModel = value;
		}
	}

	/// <summary>
	/// A later copy destroys its own object; only the first creates the models and starts the play
	/// log.
	/// </summary>
	private void Awake()
	{
		//重複チェック
		if (_instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			_instance = this;
			_Transform = this.transform;

			//シーン遷移時にこのゲームオブジェクトが破棄されるのを防ぐ巻
			DontDestroyOnLoad(this.gameObject);

			// クラス生成
			userDataModel = new UserDataModel();
			menuDataModel = new MenuDataModel();
			gameDataModel = new GameDataModel();
			apiDataModel = new APIDataModel();
			masterDataModel = new MasterDataModel();
			// プレイログの初期化処理
			userDataModel.StartPlayLog();
		}
	}

	IEnumerator Start()
	{
		yield break;
	}

	void Update()
	{
	}

	void LateUpdate()
	{
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Releases each model, then clears its reference.
	/// </summary>
	void OnDestroy()
	{
		apiDataModel.Release();
		apiDataModel = null;
		gameDataModel.Release();
		gameDataModel = null;
		menuDataModel.Release();
		menuDataModel = null;
		userDataModel.Release();
		userDataModel = null;
		masterDataModel.Release();
		masterDataModel = null;
	}

	/// <summary>
	/// コルーチンを新規に開始する
	/// </summary>
	/// <param name="_routine"></param>
	/// <returns></returns>
	public static Coroutine SetCoroutine(IEnumerator _routine)
	{
		return _instance.StartCoroutine(_routine);
	}

	/// <summary>
	/// コルーチンをストップさせる
	/// </summary>
	/// <param name="_name"></param>
	public static void StopCoroutineWithName(string _name)
	{
		_instance.StopCoroutine(_name);
	}

	/// <summary>
	/// 起動中のコルーチン全てを、ストップする
	/// </summary>
	public static void StopCoroutineAll()
	{
		_instance.StopAllCoroutines();
	}
}
