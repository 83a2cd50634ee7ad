/*
 * Plays an optional sound named by _Sound, then counts down and destroys this object (plus
 * _DestroyObject if set), stopping the sound. The countdown is _DeathTimer when positive,
 * otherwise the length of the current Animator state on layer 0.
 */
using UnityEngine;

public class ActorAnimator : MonoBehaviourBase 
{
	[SerializeField]
	private Animator _Anim;
	[SerializeField]
	private string _Sound;
	[SerializeField]
	private float _DeathTimer;
	[SerializeField]
	private GameObject _DestroyObject;
	
	private SeNo _SeNo = SeNo.SE_MAX;
	private float _Timer = 0.0f;
	private bool isInitialized;
	
	void Start () 
	{
		if (_Anim == null)
		{
			_Anim = GetComponent<Animator>();
		}

		if(string.IsNullOrEmpty(_Sound) == false) 
		{
			try{
				_SeNo = (SeNo)System.Enum.Parse(System.Type.GetType("SeNo"), _Sound);
				SoundManager.PlaySEWithSeNo(_SeNo, 0.0f, 1.0f, false);
			}
			catch(System.Exception e){
				Debug.Log(string.Empty + e);
				_SeNo = SeNo.SE_MAX;
			}
		}
	}

	void Update () 
	{
		if(isInitialized == false)
		{
			if(_DeathTimer > 0.0f){
				_Timer = _DeathTimer;
				isInitialized = true;
			}
			else if(_Anim != null){
				AnimatorStateInfo info = _Anim.GetCurrentAnimatorStateInfo(0);
				_Timer = info.length;
				isInitialized = true;
			};

			// The setup frame does no counting; with no positive timer and no Animator it retries
			// every frame and never destroys.
			return;
		}

		_Timer -= Time.deltaTime;

		if(_Timer <= 0.0f){
			if(_SeNo != SeNo.SE_MAX){
				SoundManager.SeStop(_SeNo);
			}
			Destroy(gameObject);

			if(_DestroyObject != null){
				Destroy(_DestroyObject);
			}
		}
	}
}
