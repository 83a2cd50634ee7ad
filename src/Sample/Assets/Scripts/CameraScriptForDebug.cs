/*
 * Keeps the camera on an orbit around a target transform, placed by elevation (CameraDir) and
 * azimuth (CameraAzi) in degrees at distance CameraLength, and turns it toward the target in
 * LateUpdate, after the frame's Update calls have run.
 */
using UnityEngine;

public class CameraScriptForDebug : MonoBehaviour
{

	[SerializeField]
	private Transform TargetTrans = null;

	private Vector3 cameraPosition = Vector3.zero;

	[SerializeField]
	public float CameraLength = 16.0f;

	[SerializeField]
	public float CameraDir = 48.0f;

	[SerializeField]
	public float CameraAzi = 160.0f;

	[SerializeField]
	public float CameraOffsetHeiht = 1.0f;
	
	void LateUpdate () {
		CalcCameraPosition();
	}

	private void CalcCameraPosition()
	{
		if (TargetTrans == null)
		{
			return;
		}

		// With CameraDir 0 and CameraAzi 0 the offset is (0, 0, -CameraLength), behind the target
		// on -Z; with CameraDir 90 the cosine terms are 0 and the camera sits straight above.
		Vector3 CameraTargetDis = new Vector3(	Mathf.Sin(CameraAzi * Mathf.Deg2Rad) * -Mathf.Cos(CameraDir* Mathf.Deg2Rad)* CameraLength, 
		                                   		Mathf.Sin(CameraDir* Mathf.Deg2Rad) * CameraLength, 
		                                   		Mathf.Cos(CameraAzi* Mathf.Deg2Rad)* -Mathf.Cos(CameraDir* Mathf.Deg2Rad) * CameraLength);
		cameraPosition = (TargetTrans.position + CameraTargetDis);
		Vector3 rtp = TargetTrans.position - cameraPosition;
		Quaternion targetRot = Quaternion.LookRotation(rtp);
		transform.rotation = targetRot;

		cameraPosition = (cameraPosition + new Vector3(Mathf.Sin(CameraAzi) * Mathf.Deg2Rad, CameraOffsetHeiht, Mathf.Cos(CameraAzi) * Mathf.Deg2Rad));
		transform.position = cameraPosition; 
	}

}
