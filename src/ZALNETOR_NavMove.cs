using UnityEngine;

// PlayerSearches moving
public class ZALNETOR_NavMove : ZALNETOR_NavMoveBase
{
	// Move state machine
	private enum MoveState
	{
		Stop,
		Move,
		Pause
	}

	private MoveState moveState;	// Move state machine

	private bool isArrivedTarget;	// Flag for whether you have arrived at the target
	private float arriveMargin = 0;	// Arrival area

	// FixedUpdateMove processing
	void FixedUpdate()
	{
		if (Disable)
		{
			return;
		}

        MoveTarget();
	}

	// Call the move process according to the move status
	void MoveTarget()
	{
		// If you have already arrived at the target, stop processing.
		if(moveState == MoveState.Move)
		{
			if(isArrivedTarget)
			{
				return;
			}
		}

		// Moving process
		switch (moveState)
		{
		// Stop
		case MoveState.Stop:
			Actor.Move.Stop();
			break;
		// move on
		case MoveState.Move:
			// Target / Target if it is already in action
			Vector3 targetDist = Actor.Navigation.GetTargetPos() - MyTransform.position;
			targetDist.y = 0;
			if (targetDist.sqrMagnitude <= arriveMargin * arriveMargin)
			{
				// Moving stop
				isArrivedTarget = true;
				break;
			}

			// Get the next target position (corner or target position itself)
			Vector3 target = GetNextTarget() - MyTransform.position;
			target.y = 0;
			target.Normalize();

			// Moving
			if (target.magnitude > 0)
			{
				Actor.Move.Do(MoveSpeed, target, enableTurn);
			}
			break;
		// Travel pause
		case MoveState.Pause:
			break;
		}
	}

    // Get next arrival target coordinates
    private Vector3 GetNextTarget()
    {
        // NavMesh
        if (EnableNavMesh)
        {
            return Actor.Navigation.GetNextTarget();
        }
        // No NavMesh (go straight to target)
        else
        {
            return Actor.Navigation.GetTargetPos();
        }
    }

    // Start moving
    public override void Play()
    {
        // Switch to moving status (Feature to resume the move again)
        moveState = MoveState.Move;
    }

    // stop
    public override void Stop()
    {
        // Stop only when acting
        if(moveState != MoveState.Stop)
        {
            Actor.Move.Stop();
        }

        // Everything stops
        moveState = MoveState.Stop;
        Actor.Navigation.ClearTarget();
    }

    // Temporary suspension
    public override void Pause()
    {
        // When in action, pause
        if(moveState != MoveState.Pause)
        {
            moveState = MoveState.Pause;
        }
    }

    // Goal settings (specify the margin)
    public override void SetTarget(Transform target, float margin = 0.5f, bool turn = true)
    {
        // Only when the arrival target exists
        if (target)
        {
            arriveMargin = margin;                                  // Set the arrival target area
            isArrivedTarget = CheckArrivePos(target.position, margin);      // Determine if already exists in target area
            enableTurn = turn;                                  // Set whether to switch on and off

            // When arrived at the target
            if(isArrivedTarget)
            {
                Actor.Navigation.ClearTarget();
                moveState = MoveState.Stop;
            }
            // Still moving
            else
            {
                Actor.Navigation.SetTarget(target);
                moveState = MoveState.Move;
            }
        }
    }

    // Goal settings (specify the margin)
    public override void SetTarget(Vector3 target, float margin = 0.5f, bool turn = true)
    {
        arriveMargin = margin;                  // Set the arrival target area
        enableTurn = turn;                  // Set whether to switch on and off
        isArrivedTarget = CheckArrivePos(target, margin);      // Determine if already exists in target area
        
        // When arrived at the target
        if (isArrivedTarget)
        {
            Actor.Navigation.ClearTarget();
            moveState = MoveState.Stop;
        }
        // Still moving
        else
        {
            Actor.Navigation.SetTarget(target);
            moveState = MoveState.Move;
        }
    }

    // Check if the target position has already arrived
    private bool CheckArrivePos(Vector3 pos, float margin)
    {
        Vector3 targetDist = pos - MyTransform.position;
        targetDist.y = 0;
        if (targetDist.sqrMagnitude < margin * margin)
        {
            // When already reached
            return true;
        }
        else
        {
            // Not yet reached
            return false;
        }
    }

    // Judge whether arrived at the destination
    public override bool isArrived()
    {
        return isArrivedTarget;
    }

    // Line move check
    public override bool MoveCheckLine(Vector3 _target)
    {
        return Actor.Navigation.MoveCheckLine(_target);
    }

    // Road move check
    public override bool MoveCheckPath(Vector3 _target)
    {
        return Actor.Navigation.MoveCheckPath(_target);
    }

    // Set move margin
    public override void SetMoveMargin(float _margin)
    {
        arriveMargin = _margin;
    }
}
