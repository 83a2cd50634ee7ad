/*
 * Sets Initialized one frame after Start; Update returns early until then and otherwise does
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class MajinButtonController : MonoBehaviourBase
{

	private bool _Initialized;
	public bool Initialized{
		get{ return _Initialized; }
		private set{ _Initialized = value; }
	}


	IEnumerator Start(){

		yield return null;

		Initialized = true;
	}

	void Update(){
		if(!Initialized){ return; }
	}
}
