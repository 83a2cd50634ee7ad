using UnityEngine;
using System.Collections;
using System;
#if SCM_PTP_ENABLE
#else
using System.Collections.Generic;
#endif

public class CommonLoader : MonoBehaviour {

	/// <summary>
	/// エディタ用デバッグ機能で使用するメニュフックシーンで設定したＩＤ
	/// </summary>
	[SerializeField]
	int _QuestID;
	
	static public bool Loaded = false;
	
	public static bool InitSequenceFinished = false;

    private IEnumerator Start()
    {
        if( InitSequenceFinished )
        {
            Destroy( gameObject );
            yield break;
        }

        if( !MainSystem.Loaded )
            yield return UnityManager.Application_LoadLevelAdditiveAsync("Common");

        NotScreenResizeAndroidSetting();

        var scene = Application.loadedLevelName;
        if( scene != "Boot" && scene != "Common" && scene != "BootMenu" )
        {
            while( ActorManager.isInitialized )
                yield return null;

            UIManager.StartQuest();
            GameManager.DebugMode = GameManager.DEBUG_MODE.SCENE_START;
            GameManager.Initialize(_QuestID, ActorName.LILY, false, string.Empty);
        }

        InitSequenceFinished = true;

        Destroy( gameObject );
    }

    private void NotScreenResizeAndroidSetting()
    {
        if( Application.platform == RuntimePlatform.Android )
        {
            AndroidJNI.AttachCurrentThread();
            AndroidJNI.PushLocalFrame( 0 );

            try
            {
                using( var player = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
                using( var activity = player.GetStatic<AndroidJavaObject>( "currentActivity" ) )
                {
                    activity.Call( "runOnUiThread", new AndroidJavaRunnable( RunOnUiThread ) );
                }
            }
            catch( Exception e )
            {
                Debug.LogError( e.Message );
            }
            finally
            {
                AndroidJNI.PopLocalFrame( IntPtr.Zero );
            }
        }
    }

    private void RunOnUiThread()
    {
        using( var player = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        using( var activity = player.GetStatic<AndroidJavaObject>( "currentActivity" ) )
        using( var window = activity.Call<AndroidJavaObject>( "getWindow" ) )
        {
            window.Call( "setSoftInputMode", 0x30 );//SOFT_INPUT_ADJUST_NOTHING
        }
    }
}
