using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class ZALNETOR_PhotonBase : ActorComponentBase
{
	private PhotonView _photonView;
	public new PhotonView photonView
	{
		get
		{
			if( _photonView == null )
			{
				_photonView = PhotonView.Get(this);
			}
			
			return _photonView;
		}
	}
	
	public new PhotonView networkView
	{
		get
		{
			Debug.LogWarning("Why are you still using networkView? should be PhotonView?");
			return photonView;
		}
	}
}
