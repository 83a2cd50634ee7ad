using UnityEngine;

public class PlayerActor : ActorBase
{
	public PlayerActor()
	{

	}

	// Use this for initialization
	void Start()
	{

    }

    // Update is called once per frame
    void Update()
	{
    }
}
