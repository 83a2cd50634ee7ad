/*
 * Plays an optional sound effect named by _Sound on start, then stops it and destroys the object
 * once the Animation finishes playing.
 */
using UnityEngine;

public class ActorAnimation : MonoBehaviourBase 
{
	[SerializeField]
	private Animation _Anim;
	[SerializeField]
	private string _Sound;
	private SeNo _SeNo;

	void Start () 
	{
		if (_Anim == null)
		{
			_Anim = GetComponent<Animation>();
		}
		if(string.IsNullOrEmpty(_Sound) == false) 
		{
			try{
				_SeNo = (SeNo)System.Enum.Parse(System.Type.GetType("SeNo"), _Sound);
				SoundManager.PlaySEWithSeNo(_SeNo, 0.0f, 1.0f, false);
			}
			catch{
				// An unparsable name yields SE_MAX, which Update treats as no sound to stop.
				_SeNo = SeNo.SE_MAX;
			}
		}
	}

	void Update () 
	{
		if (_Anim != null)
		{
			if(_Anim.isPlaying == false)
			{
				if(_SeNo != SeNo.SE_MAX)
				{
					SoundManager.SeStop(_SeNo);
				}
				Destroy(gameObject);
			}
		}
	}
}
