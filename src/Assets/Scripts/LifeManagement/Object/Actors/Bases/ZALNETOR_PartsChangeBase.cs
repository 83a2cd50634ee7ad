using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_PartsChangeBase : MonoBehaviour {

	[SerializeField]
	ActorName _avatarBaseType;
	public ActorName AvatarBaseType {
		get { return _avatarBaseType; }
		set{
			_avatarBaseType = value;
		}
	}

	// Initializeフラグ
	private bool isInitialized = false;
	
	// メニュー用
	private bool isForMenu = false;
	public bool IsForMenu {
		get { return isForMenu; }
		set { isForMenu = value; }
	}

	// デフォルト装備タイプ
	private AvatarEquipType _defaultEquipType;
	public AvatarEquipType DefaultEquipType {
		get { return _defaultEquipType; }
		protected set{ _defaultEquipType = value; }
	}

	// デフォルト胸サイズ
	private BustSize _defaultBustSize;
	public BustSize DefaultBustSize {
		get { return _defaultBustSize; }
		set { _defaultBustSize = value; }
	}

	// デフォルト性別
	private Sex _defaultSex;
	public Sex DefaultSex {
		get { return _defaultSex; }
		set { _defaultSex = value; }
	}


	protected static readonly string HairObjectName   = "Hair";
	protected static readonly string HairObjectNameOption = "Hair_P";
	protected static readonly string FaceObjectName   = "Face";
	protected static readonly string BodyObjectNameMale = "Tops_M";
	protected static readonly string BodyObjectNameFemale = "Tops";
	protected static readonly string BodyObjectNameFemaleL = "Tops_D";
	protected static readonly string LegObjectNameMale = "Bottoms_M";
	protected static readonly string LegObjectNameFemale = "Bottoms";
	protected static readonly string FaceAccessoryObjectName =  "Face_Ac";
	protected static readonly string HeadAccessoryObjectName =  "Head_Ac";
	protected static readonly string[] HeadAccessoryNameTable = 
	{
		"Head_Ac_0000",
		"Head_Ac_0001",
		"Head_Ac_0002",
		"Head_Ac_0003",
		"Head_Ac_0004",
		"Head_Ac_0005"
	};
	protected static readonly string BodyAccessoryObjectName =  "Accessory";
	protected static readonly string WaistAccessoryObjectName = "Bottoms_Ac"; 
	
#region Req
	// Partsのリクエスト保存用=============================================================
	// 髪
	AvatarParts _reqHairParts = AvatarParts.NONE;
	public AvatarParts ReqHairParts {
		get{ return _reqHairParts; }
		set{ _reqHairParts = value; }
	}
	

	HairColor _reqHairColor = HairColor.NONE;
	public HairColor ReqHairColor {
		get{ return _reqHairColor; }
		set{ _reqHairColor = value; }
	}


	// 顔
	AvatarParts _reqFaceParts = AvatarParts.NONE;
	public AvatarParts ReqFaceParts {
		get{ return _reqFaceParts; }
		set{ _reqFaceParts = value; }
	}

	// 体
	AvatarParts _reqBodyParts = AvatarParts.NONE;
	public AvatarParts ReqBodyParts {
		get{ return _reqBodyParts; }
		set{ _reqBodyParts = value; }
	}

	// ズボン
	AvatarParts _reqLegParts = AvatarParts.NONE;
	public AvatarParts ReqLegParts {
		get{ return _reqLegParts; }
		set{ _reqLegParts = value; }
	}
	
	// アクセサリ:頭
	AvatarParts _reqHeadAccessory = AvatarParts.NONE;
	public AvatarParts ReqHeadAccessory {
		get{ return _reqHeadAccessory; }
		set{ _reqHeadAccessory = value; }
	}

	// アクセサリ:体
	AvatarParts _reqBodyAccessory = AvatarParts.NONE;
	public AvatarParts ReqBodyAccessory {
		get{ return _reqBodyAccessory; }
		set{ _reqBodyAccessory = value; }
	}

	// アクセサリ:顔
	AvatarParts _reqFaceAccessory = AvatarParts.NONE;
	public AvatarParts ReqFaceAccessory {
		get{ return _reqFaceAccessory; }
		set{ _reqFaceAccessory = value; }
	}

	// アクセサリ:腰
	AvatarParts _reqWaistAccessory = AvatarParts.NONE;
	public AvatarParts ReqWaistAccessory {
		get{ return _reqWaistAccessory; }
		set{ _reqWaistAccessory = value; }
	}
#endregion


#region Now
	// 現在のパーツ保管用=============================================================
	// Partsの現在保存用
	// 髪
	AvatarParts _nowHairParts = AvatarParts.NONE;
	public AvatarParts NowHairParts{
		get{ return _nowHairParts; }
		protected set{ _nowHairParts = value; }
	}

	HairColor _nowHairColor = HairColor.NONE;
	public HairColor NowHairColor{
		get{ return _nowHairColor; }
		protected set{ _nowHairColor = value; }
	}

	
	// 顔
	AvatarParts _nowFaceParts = AvatarParts.NONE;
	public AvatarParts NowFaceParts{
		get{ return _nowFaceParts; }
		protected set{ _nowFaceParts = value; }
	}
	
	// 体
	AvatarParts _nowBodyParts = AvatarParts.NONE;
	public AvatarParts NowBodyParts{
		get{ return _nowBodyParts; }
		protected set{ _nowBodyParts = value; }
	}
	
	// ズボン
	AvatarParts _nowLegParts = AvatarParts.NONE;
	public AvatarParts NowLegParts{
		get{ return _nowLegParts; }
		protected set{ _nowLegParts = value; }
	}
	
	// アクセサリ:頭
	AvatarParts _nowHeadAccessory = AvatarParts.NONE;
	public AvatarParts NowHeadAccessory{
		get{ return _nowHeadAccessory; }
		protected set{ _nowHeadAccessory = value; }
	}
	
	// アクセサリ:体
	AvatarParts _nowBodyAccessory = AvatarParts.NONE;
	public AvatarParts NowBodyAccessory{
		get{ return _nowBodyAccessory; }
		protected set{ _nowBodyAccessory = value; }
	}
	
	// アクセサリ:顔
	AvatarParts _nowFaceAccessory = AvatarParts.NONE;
	public AvatarParts NowFaceAccessory{
		get{ return _nowFaceAccessory; }
		protected set{ _nowFaceAccessory = value; }
	}
	
	// アクセサリ:腰
	AvatarParts _nowWaistAccessory = AvatarParts.NONE;
	public AvatarParts NowWaistAccessory{
		get{ return _nowWaistAccessory; }
		protected set{ _nowWaistAccessory = value; }
	}


	//===============================================================
	// パーツ参照用
	//===============================================================
#endregion
	protected void SetReqParts(AvatarPartsType _type, AvatarParts _parts){
		switch (_type)
		{
		case AvatarPartsType.HAIR:
			ReqHairParts = _parts;
			break;
		case AvatarPartsType.FACE:
			ReqFaceParts = _parts;
			break;
		case AvatarPartsType.LEG:
			ReqLegParts = _parts;
			break;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			ReqBodyParts = _parts;
			break;
		case AvatarPartsType.HEAD_ACCESSORY:
			ReqHeadAccessory = _parts;
			break;
		case AvatarPartsType.FACE_ACCESSORY:
			ReqFaceAccessory = _parts;
			break;
		case AvatarPartsType.BODY_ACCESSORY:
			ReqBodyAccessory = _parts;
			break;
		case AvatarPartsType.WAIST_ACCESSORY:
			ReqWaistAccessory = _parts;
			break;
		}
	}
	
	protected void SetNowParts(AvatarPartsType _type, AvatarParts _parts){
		switch (_type)
		{
		case AvatarPartsType.HAIR:
			NowHairParts = _parts;
			break;
		case AvatarPartsType.FACE:
			NowFaceParts = _parts;
			break;
		case AvatarPartsType.LEG:
			NowLegParts = _parts;
			break;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			NowBodyParts = _parts;
			break;
		case AvatarPartsType.HEAD_ACCESSORY:
			NowHeadAccessory = _parts;
			break;
		case AvatarPartsType.FACE_ACCESSORY:
			NowFaceAccessory = _parts;
			break;
		case AvatarPartsType.BODY_ACCESSORY:
			NowBodyAccessory = _parts;
			break;
		case AvatarPartsType.WAIST_ACCESSORY:
			NowWaistAccessory = _parts;
			break;
		}
	}
	
	protected AvatarParts GetNowParts(AvatarPartsType _type){
		switch (_type)
		{
		case AvatarPartsType.HAIR:
			return NowHairParts;
		case AvatarPartsType.FACE:
			return NowFaceParts;
		case AvatarPartsType.LEG:
			return NowLegParts;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			return NowBodyParts;
		case AvatarPartsType.HEAD_ACCESSORY:
			return NowHeadAccessory;
		case AvatarPartsType.FACE_ACCESSORY:
			return NowFaceAccessory;
		case AvatarPartsType.BODY_ACCESSORY:
			return NowBodyAccessory;
		case AvatarPartsType.WAIST_ACCESSORY:
			return NowWaistAccessory;
		}
		
		return AvatarParts.NONE;
	}


	protected string GetObjectName(AvatarPartsType _type){
		switch (_type)
		{
		case AvatarPartsType.HAIR:
			return HairObjectName;
		case AvatarPartsType.FACE:
			return FaceObjectName;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			if(DefaultSex == Sex.MALE) return BodyObjectNameMale;
			if(DefaultBustSize == BustSize.LESSER) return BodyObjectNameFemale;
			return BodyObjectNameFemaleL;
		case AvatarPartsType.LEG:
			return DefaultSex == Sex.MALE ? LegObjectNameMale : LegObjectNameFemale;
		case AvatarPartsType.HEAD_ACCESSORY:
			if ((AvatarBaseType >= ActorName.LILY) && (AvatarBaseType <= ActorName.CLOVER)) {
				return HeadAccessoryNameTable[(int)AvatarBaseType - (int)ActorName.LILY];
			} else {
				return HeadAccessoryObjectName;
			}
		case AvatarPartsType.BODY_ACCESSORY:
			return BodyAccessoryObjectName;
		case AvatarPartsType.FACE_ACCESSORY:
			return FaceAccessoryObjectName;
		case AvatarPartsType.WAIST_ACCESSORY:
			return WaistAccessoryObjectName;
		}
		return null;
	}

	//===============================================================
	// パーツObjectの参照用
	//===============================================================
	// HairObj
	protected GameObject hairObject = null;
	// HairObj_option
	protected GameObject hairObjectOption = null;
	// FaceObj
	protected GameObject faceObject = null;
	// BodyObj
	protected GameObject bodyObject = null;
	// LegObj
	protected GameObject legObject = null;
	// HeadAccessoryObj
	protected GameObject headAccessoryObject = null;
	// BodyAccessoryObj
	protected GameObject bodyAccessoryObject = null;
	// FaceAccessoryObj
	protected GameObject faceAccessoryObject = null;
	// WaistAccessoryObj
	protected GameObject waistAccessoryObject = null;
	
	
	protected GameObject GetPartsObject(AvatarPartsType _type) {
		switch (_type)
		{
		case AvatarPartsType.HAIR:
			return hairObject;
		case AvatarPartsType.FACE:
			return faceObject;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			return bodyObject;
		case AvatarPartsType.LEG:
			return legObject;
		case AvatarPartsType.HEAD_ACCESSORY:
			return headAccessoryObject;
		case AvatarPartsType.BODY_ACCESSORY:
			return bodyAccessoryObject;
		case AvatarPartsType.FACE_ACCESSORY:
			return faceAccessoryObject;
		case AvatarPartsType.WAIST_ACCESSORY:
			return waistAccessoryObject;
		}
		return null;
	}
	protected void SetPartsObject(AvatarPartsType _type, GameObject obj, GameObject obj2 = null)
	{
		switch(_type){
		case AvatarPartsType.HAIR:
			hairObject = obj;
			hairObjectOption = obj2;
			break;
		case AvatarPartsType.FACE:
			faceObject = obj;
			break;
		case AvatarPartsType.BODY:
		case AvatarPartsType.BODY_AND_LEG:
			bodyObject = obj;
			break;
		case AvatarPartsType.LEG:
			legObject = obj;
			break;
		case AvatarPartsType.HEAD_ACCESSORY:
			headAccessoryObject = obj;
			break;
		case AvatarPartsType.BODY_ACCESSORY:
			bodyAccessoryObject = obj;
			break;
		case AvatarPartsType.FACE_ACCESSORY:
			faceAccessoryObject = obj;
			break;
		case AvatarPartsType.WAIST_ACCESSORY:
			waistAccessoryObject = obj;
			break;
		}
	}



	//===============================================================
	// PartsChangeBase Method
	//===============================================================
	protected void Initialize(ActorName _actor = ActorName.NONE, bool _forMenu = false)
	{
		if (isInitialized)
			return;

		if( _actor != ActorName.NONE )
			AvatarBaseType = _actor;
			
		IsForMenu = _forMenu;

		AvatarPartsManager.AvatarBaseSetting setting = AvatarPartsManager.GetAvatarDefaultSetting(AvatarBaseType);
		if (setting == null)
			return;

		DefaultBustSize = setting.bustSize;
		DefaultSex = setting.sex;

		DefaultEquipType = AvatarPartsManager.GetActorEquipType(AvatarBaseType);
		
		isInitialized = true;
	}
	
	//===============================================================
	// SetNextObjectMethod
	//===============================================================
	public virtual void ChangeHairColor(HairColor _color){}
	public virtual void ChangeBustSize(BustSize _size){}
	public virtual void ChangeParts(AvatarParts _parts){}
	public virtual void ClearParts(AvatarPartsType _type){}
	

	//===============================================================
	// SetObjectMethod
	//===============================================================
	public virtual void CreateBody(ActorName _name, bool _forMenu){}
	public virtual void CreateBody(OtherUserCharacterParam param, bool _forMenu){}
    public virtual void CreateBody(ActorName _name, int[] completionAvaterID, bool _forMenu) { }
	//===============================================================
	// ReleaseMethod
	//===============================================================
	public void Release(){
		AvatarPartsManager.UnloadAvatarParts (ReqHairParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqFaceParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqBodyParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqLegParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqFaceAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqHeadAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqBodyAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (ReqWaistAccessory, 	DefaultSex);
		
		AvatarPartsManager.UnloadAvatarParts (NowHairParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowFaceParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowBodyParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowLegParts, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowFaceAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowHeadAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowBodyAccessory, 	DefaultSex);
		AvatarPartsManager.UnloadAvatarParts (NowWaistAccessory, 	DefaultSex);
		
		ReqHairParts = AvatarParts.NONE;
		ReqFaceParts = AvatarParts.NONE;
		ReqBodyParts = AvatarParts.NONE;
		ReqLegParts = AvatarParts.NONE;
		ReqFaceAccessory = AvatarParts.NONE;
		ReqHeadAccessory = AvatarParts.NONE;
		ReqBodyAccessory = AvatarParts.NONE;
		ReqWaistAccessory = AvatarParts.NONE;

		NowHairParts = AvatarParts.NONE;
		NowFaceParts = AvatarParts.NONE;
		NowBodyParts = AvatarParts.NONE;
		NowLegParts = AvatarParts.NONE;
		NowFaceAccessory = AvatarParts.NONE;
		NowHeadAccessory = AvatarParts.NONE;
		NowBodyAccessory = AvatarParts.NONE;
		NowWaistAccessory = AvatarParts.NONE;
	}
	
	
	public virtual bool IsChanging(){
		return false;
	}
	
	public void SetDisp(bool _sw){
		for(int i = 0 ; i < 10 ; ++i){
			GameObject ob = GetPartsObject((AvatarPartsType)i);
			if(ob)
				ob.SetActive(_sw);
		}
		
		// 頭飾りに依存するオプションパーツ
		if (hairObjectOption != null) {
			if(_sw)
			{ // フラグがTrueにされた際は、識別して制御する
				AvatarData headAccessoryData = AvatarPartsManager.GetData(NowHeadAccessory);
				if (headAccessoryData==null || (headAccessoryData!=null&&!headAccessoryData.HairDispOff)) {
					hairObjectOption.SetActive(_sw);
				}
			}
			else
			{ // フラグがFalseの際は、強制的に非表示状態にする
				hairObjectOption.SetActive(_sw);
			}
		}
	}
}
