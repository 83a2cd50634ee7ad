using UnityEngine;

public class StageManager : SingletonBehaviourBase<StageManager> 
{
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	}
}
