/*
 * Runs an in-game debug console in debug builds only: on start it finds the list and input
 * children, prints a header, collects the public static methods of GX4DebugCommands as commands
 * and hides itself. Submitted text is echoed, split on spaces and dispatched by its first word
 * through reflection. Log lets other code append lines once setup has finished. Visibility lives
 * in the static DispState, so it is shared across instances and applied to the list and input only
 * after initialization; a label shows the frame rate averaged over ten-frame windows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

using NORVIRIX;

public class GX4DebugConsole : MonoBehaviour {
#region Members
	private static GX4DebugConsole _instance;
	
	private Transform	__Trans;
	private UITextList	ConsoleTextList = null;
	private UIInput		ConspleInput = null;
	[SerializeField]	private UILabel FrameRateView;
	
	private bool AllInitializedFlag = false;
	
	private float DeltaTCountForFrameRate = 0f;
	
	private static Dictionary<string, MethodInfo>	DebugCommandsList;
	private static readonly System.Type TYPE_OF_GX4DebugCommands = typeof(GX4DebugCommands);
#endregion Members

#region Static Members
	#region Accessor
	/// <summary>
	/// Starts true so the first DispState = false in Initialize passes the unchanged-value check
	/// and hides the console.
	/// </summary>
	private static bool __DispState = true; 
	#endregion
#endregion Static Members
	
#region Accessors
	public static GX4DebugConsole Instance{
		get{
			return _instance;
		}
	}
	
	private Transform Trans {
		get {
			if(__Trans == null) { 
				__Trans = transform;
			}
			return __Trans;
		}
	}
#endregion Accessors

#region Functions
	// インスタンスの初期化
	private void Initialize(){
		Transform _TextList;
		// A missing child leaves AllInitializedFlag false, so Update calls Initialize again every
		// frame until both children are found.
		if( Trans.TryGetChild("TopRight/List", out _TextList) == false) return;
		ConsoleTextList = _TextList.GetComponent< UITextList >();
		
		Transform _Input;
		if( Trans.TryGetChild("TopRight/Input", out _Input ) == false ) return;
		ConspleInput	= _Input.GetComponent< UIInput >();
		
		ConsoleTextList.Clear();
		ConsoleTextList.Add("NORVIRIX Debug Console ver.ZALNETOR");
		ConsoleTextList.Add("Screen(" + Screen.width + "×" + Screen.height + ")");
		ConsoleTextList.Add("\"close\"でコンソールを閉じます。\n\"\\(￥)\"キーで表示/非表示を切り替えます。\n\"help\"でコマンド一覧を表示します。\n");
		
		MakeDebugCommandsList();
		
		AllInitializedFlag = true;
		
		// The flag must be set first because ApplyDispState does nothing before it; the explicit
		// call still hides the console when the static state was already false from an earlier
		// instance.
		ApplyDispState(DispState = false);
	}
	
	protected void Awake(){
		_instance 			=	this;
		AllInitializedFlag	=	false;
	}
	
	protected void Start(){
		if(Debug.isDebugBuild == false){
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActive(true);
		Initialize();
	}
	
	protected void Update(){
		if(AllInitializedFlag == false){
			Initialize();
		}
		
		DeltaTCountForFrameRate += Time.deltaTime;
		if(Time.frameCount % 10 == 0){
			// Shows frames per second over the last window, e.g. 10 frames taking 0.2 s in total
			// display 50.
			FrameRateView.text = (10f / DeltaTCountForFrameRate).ToString();
			DeltaTCountForFrameRate = 0;
		}
	}
	
	/// ----
	/// 個別コマンド
	/// ----
	public void ChangeDispState(bool state)
	{
		gameObject.SetActive( state );
	}
	
	// LOGを表示させる
	public static void Log(string log)
	{
		if(_instance == null){
			return;
		}
		
		if(_instance.AllInitializedFlag == false){
			return;
		}
		
		_instance.ConsoleTextList.Add(log);
	}

	/// 入力した文字列受け取りのイベントハンドラ
	public void OnTypeSubmit()
	{
		string inputCommand = ConspleInput.value;
		ConspleInput.value = string.Empty;
		
		Log(inputCommand);
		
		// 入力情報をパースして、コマンドとして実行可能か判定する
		string[] _inputs = inputCommand.Split( new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries );
		if( _inputs.Length == 0 ) return;
		for( int i = 0; i < _inputs.Length; ++i ){
			if(_inputs[i] == "?") _inputs[i] = "help"; //?はhelpと同義としておく
		}
		if( DebugCommandsList.ContainsKey( _inputs[0] ) == false ){
			Log("コマンドは存在しません。");
			return;
		}
		
		// 実行
		DebugCommandsList[_inputs[0]].Invoke(null, new object[]{ _inputs });
	}
	
	// analyze public static method
	private static void MakeDebugCommandsList()
	{
		MethodInfo[] _methods = TYPE_OF_GX4DebugCommands.GetMethods( BindingFlags.Public | BindingFlags.Static );
		
		DebugCommandsList = new Dictionary<string, MethodInfo>();
		
		foreach(MethodInfo mInfo in _methods)
		{
			// Keyed by method name, so two public static methods with the same name make Add
			// throw.
			DebugCommandsList.Add( mInfo.Name, mInfo );
		}
	}
	
	// デバッグコマンド一覧を取得
	public static string[] DebugCommandlist
	{
		get{
			List<string>tmp = new List<string>();
			foreach(string key in DebugCommandsList.Keys){
				tmp.Add(key);
			}
			return tmp.ToArray();
		}
	}
	
	//コンソールのオンオフボタンを押した時
	public void OnPressToggleButton()
	{
		ChangeDispState();
	}
	
	public static void ChangeDispState(){
		if(!Debug.isDebugBuild) return;
		DispState = !DispState;
	}
#endregion Functions
#region AccessorsBehindFunctions
	public static bool DispState{
		set{
			if(__DispState == value){
				return;
			}
			__DispState = value;
			ApplyDispState(__DispState);
		}
		get{
			return __DispState;
		}
	}
	
	private static void ApplyDispState(bool _active){
		if(Instance.AllInitializedFlag == false){
			return;
		}
		Instance.ConsoleTextList.gameObject.SetActive(_active);
		Instance.ConspleInput.gameObject.SetActive(_active);
	}
#endregion AccessorsBehindFunctions
}
