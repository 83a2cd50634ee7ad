using UnityEngine;

public class ActorCloakEquipPage : MonoBehaviour {

	private const int LineIconNum  = 4;
	private const int LineNum  = 4;
	private const int IconNum = 16;

	[SerializeField]
	private GameObject _EquipIconBase;

	private GameObject[] _iconLineArray;
	public GameObject[] IconLineArray
	{
		get{
			return (this._iconLineArray);
		}
		private set{
			this._iconLineArray = value;
		}
	}
	
	private GameObject[] _iconObjectArray;
	public GameObject[] IconObjectArray
	{
		get{
			return (this._iconObjectArray);
		}
		private set{
			this._iconObjectArray = value;
		}
	}
	
	private ActorCloakEquipButton[] _equipButtonArray;
	public ActorCloakEquipButton[] EquipButtonArray
	{
		get{
			return (this._equipButtonArray);
		}
		private set{
			this._equipButtonArray = value;
		}
	}

	readonly private Vector3[] LinePosArray = new Vector3[LineNum]{ new Vector3(0,70,0),new Vector3(0,-70,0),new Vector3(0,70,0),new Vector3(0,-70,0)};
	readonly private Vector3[] ObjectPosArray = new Vector3[LineIconNum]{ new Vector3(-210,0,0),new Vector3(-70,0,0),new Vector3(70,0,0),new Vector3(210,0,0)};

	/// <summary>
	/// Each call creates new line and icon objects and replaces the arrays without destroying the
	/// objects made before.
	/// </summary>
	public void Initialize()
	{
		// 要素数初期化
		_iconLineArray		= new GameObject[LineNum];
		_iconObjectArray	= new GameObject[IconNum];
		EquipButtonArray	= new ActorCloakEquipButton[IconNum];

		// 生成
		for(int i=0;i<LineNum;i++)
		{
			// ライン生成
			_iconLineArray[i] = new GameObject("Line" + ((i/10).ToString() + (i%10).ToString())  );
			_iconLineArray[i].transform.parent = this.gameObject.transform;
			_iconLineArray[i].transform.localPosition = LinePosArray[i];
			_iconLineArray[i].transform.localScale = Vector3.one;

			for(int j=0;j<LineIconNum;j++)
			{
				int index = (i*LineIconNum) + j;
				// アイコン生成
				_iconObjectArray[index] = Instantiate(_EquipIconBase) as GameObject;
				_iconObjectArray[index].name = "AvatarPartsButton" + ((index/10).ToString() + (index%10).ToString());
				_iconObjectArray[index].transform.parent = _iconLineArray[i].transform;
				_iconObjectArray[index].transform.localScale = Vector3.one;
				_iconObjectArray[index].transform.localPosition = ObjectPosArray[j];
				_iconObjectArray[index].SetActive(true);
				// Null if the icon template has no ActorCloakEquipButton component.
				_equipButtonArray[index]                      = _iconObjectArray[index].GetComponent<ActorCloakEquipButton>();
			}
		}
	}
	
	void Start()
	{
	}
	
	void Update () {
	}


}
