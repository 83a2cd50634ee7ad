using UnityEngine;

// Gets the PlayerSearches to destination
public class ZALNETOR_Navigation : ZALNETOR_NavigationBase
{
	// navigation mode
	private enum NavMode
	{
		Straight,
		Path,
		Invalid
	}
	private NavMode moveMode;

	private NavMeshPath movePath;   // Path to destination
	private int cornerIndex;		// Corner number

	private float recalcTimer;	// Computation path timer

	private readonly float RecalcInterval = 1.0f;		// Interval to calculate the path
	private readonly float CornerArriveMargin = 0.25f;	// Arrival judgment area for the nearest corner

	//=================================
	// Methods

	// per frame update
	protected override void Update()
	{
		if (moveTargetType == TargetType.None)
		{
			return;
		}

		recalcTimer += Time.deltaTime;
		// Path recalculation interval has elapsed
		if (recalcTimer >= RecalcInterval)
		{
			Recalc(); // Recalculate path
		}
	}

	// Correction of position gap of per frame update
	protected override void FixedUpdate()
    {
        AdjustPosition();	// Correction of position gap due to NavMesh movement limit

		// When target is None, no course setting
		if (moveTargetType == TargetType.None)
		{
			return;
		}

		// Transform update when target is specified
		if (moveTargetType == TargetType.Transform)
		{
			// Update position it if there is a target
			if (moveTargetTrans != null)
			{
				moveTargetPos = moveTargetTrans.position;
			}
			// Switch not found target to unset when it has been lost
			else
			{
				moveTargetType = TargetType.None;
				return;
			}
		}
		
		// When moving with a roadway
		if (moveMode == NavMode.Path && movePath.corners.Length > cornerIndex)
		{
			float arriveMargin = CornerArriveMargin;

			// Go to the next corner if it is already close to the current corner
			Vector3 moveDist = movePath.corners[cornerIndex] - MyTransform.position;
			moveDist.y = 0;
			if (moveDist.sqrMagnitude <= arriveMargin * arriveMargin)
			{
				cornerIndex++;
			}
		}
	}

	// Get target to go to next Update
	public override Vector3 GetNextTarget()
	{
		Vector3 result;

		// When you have a road
		if (moveMode == NavMode.Path)
		{
			// When arriving at the corner of the last
			if (movePath.corners.Length <= cornerIndex)
			{
				result = moveTargetPos;
			}
			else
			{
				result = movePath.corners[cornerIndex];
			}
		}
		// When not trying to face directly ahead of the target
		else
		{
			result = moveTargetPos;
		}

		return result;
	}

    // Target setting (Vector3)
    public override void SetTarget(Vector3 pos)
	{
		moveTargetType = TargetType.Position;
		moveTargetPos = pos;
		Recalc();
	}

	// Target setting (transform)
	public override void SetTarget(Transform t)
	{
		moveTargetType = TargetType.Transform;
		moveTargetTrans = t;
		moveTargetPos = t.position;
		Recalc();
	}

    // Check there are valid paths at current target
    public override bool IsValidPath()
	{
		if (moveMode == NavMode.Invalid)
		{
			return false;
		}

		return true;
	}
	
	// 経路計算チェック
	public override bool MoveCheckPath(Vector3 _pos)
	{
		//! Raycastで移動テスト
		Vector3 rayStartPos = MyTransform.position;
		Vector3 rayEndPos = _pos;
		NavMeshHit hit;
		if (NavMesh.Raycast(rayStartPos, rayEndPos, out hit, PassableMask))
		{
			NavMeshPath path = new NavMeshPath();
			
			//! 経路計算をしてみて、Pathが成功したらtrue
			if(NavMesh.CalculatePath(transform.position, _pos, PassableMask, path))
			{
				return true;
			}
			return false;
		}

		return true;
	}
	
	// 直線移動チェック
	public override bool MoveCheckLine(Vector3 _pos)
	{
		//! Raycastで移動テスト
		Vector3 rayStartPos	= MyTransform.position;
		Vector3 rayEndPos	= _pos;
		NavMeshHit hit;
		if (NavMesh.Raycast(rayStartPos, rayEndPos, out hit, PassableMask))
		{
			//! Raycastが失敗したら、直線での移動は使えない
			return false;
		}

		return true;
	}
	
	// Calculating the path
	private bool CalcMovePath(Vector3 target)
	{
		//! Raycastで移動テスト
		Vector3 rayStartPos = MyTransform.position;
		Vector3 rayEndPos = target;
		NavMeshHit hit;
		if (NavMesh.Raycast(rayStartPos, rayEndPos, out hit, PassableMask))
		{
			movePath = new NavMeshPath();
			
			// If path calculation successful           
			if(NavMesh.CalculatePath(transform.position, target, PassableMask, movePath))
			{
				moveMode = NavMode.Path;
				cornerIndex = 0;
				return true;
			}
			// When path calculation fails, processing ends with error
			movePath = null;
			moveMode = NavMode.Invalid;
			return false;
		}

		// Nothing blocks the way, so advance in a straight line
		movePath = null;
		moveMode = NavMode.Straight; 
		return true;
	}

	// PlayerSearches to destination again
	private void Recalc()
	{
		CalcMovePath(moveTargetPos);
		recalcTimer = 0;
	}
}
