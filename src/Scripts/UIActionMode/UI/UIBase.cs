using UnityEngine;
using System.Collections;

public class UIBase : MonoBehaviourBase
{

    [Tooltip("ここに設定したオブジェクトがアニメーションする overlayのみ")]
    [SerializeField]
    GameObject animationObject = null;

    [SerializeField]
    UIAnimationType _aniType;

    [System.NonSerialized]
    public UIPanel g_Panel = null;
    [System.NonSerialized]
    public bool Initialized = false;

    [SerializeField]
    private AssetsReferenceHolder _commonAssetsReference = null;
	//================================================================================
	//プロパティ群
	//================================================================================

    public GameObject OpenAnimationObject
    {
        get { return animationObject; }
        protected set { animationObject = value; }
    }
    public virtual void endTween()
    {

    }

    public UIAnimationType aniType
    {
        get { return _aniType; }
    }

    public AssetsReferenceHolder CommonAssetsReference
    {
        get { return this._commonAssetsReference; }
    }

    //================================================================================
    //Unity関数
    //================================================================================
    protected virtual void Awake()
    {
		g_Panel = GetComponent<UIPanel>();

        Initialized = false;
    }

	protected virtual void Start(){}
    protected virtual void Update() { }
	protected virtual void LateUpdate(){}

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    //================================================================================
    //仮想メソッド
    //================================================================================

    /// <summary>非表示</summary>
    public virtual void Hide()
    {
        gameObject.SetActive( false );
    }

    /// <summary>表示</summary>
    public virtual void Show()
    {
        gameObject.SetActive( true );
    }

    /// <summary>
    /// UI::OpenのCoroutine版
    /// </summary>
    /// <returns>The open UI.</returns>
    public virtual IEnumerator OnOpenUI()
    {
        yield break;
    }

    /// <summary>
    /// UI::CloseのCoroutine版
    /// </summary>
    /// <returns>The close UI.</returns>
    public virtual IEnumerator OnCloseUI()
    {
        yield break;
    }
    

    //================================================================================
    //Utility
    //================================================================================
    protected virtual bool TryGetChild( string _path, out Transform _trans )
    {
        _trans = this.transform.FindChild( _path );

        if ( _trans == null )
        {
#if DEBUG
            Debug.LogWarning( _path + "がありません" );
#endif
            return false;
        }

        return true;
    }

    protected virtual bool TryGetChildComponent<TYPE>( string _path, out TYPE _trans ) where TYPE : Component
    {
        Transform transform = this.transform.FindChild( _path );

        if ( transform == null )
        {
#if DEBUG
            Debug.LogWarning( _path + "がありません" );
#endif
            _trans = null;
            return false;
        }

        //コンポーネント取得
        _trans = transform.GetComponent<TYPE>();

        if ( _trans == null )
        {

#if DEBUG
            Debug.LogWarning( _path + "からコンポーネントが取得できません。" );
#endif
            return false;
        }

        return true;
    }
    protected virtual bool TryGetChild( Transform _targetTrans, string _path, out Transform _trans )
    {
        _trans = _targetTrans.FindChild( _path );

        if ( _trans == null )
        {
#if DEBUG
            Debug.LogWarning( _path + "がありません" );
#endif
            return false;
        }

        return true;
    }

    protected virtual bool TryGetChildComponent<TYPE>( Transform _targetTrans, string _path, out TYPE _trans ) where TYPE : Component
    {
        Transform transform = _targetTrans.FindChild( _path );

        if ( transform == null )
        {
#if DEBUG
            Debug.LogWarning( _path + "がありません" );
#endif
            _trans = null;
            return false;
        }

        //コンポーネント取得
        _trans = transform.GetComponent<TYPE>();

        if ( _trans == null )
        {
#if DEBUG
            Debug.LogWarning( _path + "からコンポーネントが取得できません。" );
#endif
            return false;
        }


        return true;
    }

    protected virtual bool IsNearlyVector( Vector3 _targetVec, Vector3 _myVec, float reminder = 1.0f )
    {
        bool ret = true;

        if ( System.Math.Abs( _targetVec.x - _myVec.x ) > reminder )
            ret = false;

        if ( System.Math.Abs( _targetVec.y - _myVec.y ) > reminder )
            ret = false;

        if ( System.Math.Abs( _targetVec.z - _myVec.z ) > reminder )
            ret = false;

        return ret;
    }

    /// <summary>リトライ命令
    /// CommonGameRetryViewで、リトライ時に呼ばれる
    /// 押されたボタンが渡されるのでそれで判定して処理
    /// (CONFIRM_RESULT)の値
    /// </summary>
	public virtual void RetryCallBack(int pressButton)
	{
	}
}
