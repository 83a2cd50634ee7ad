// Stand-in for Photon PUN's PhotonMessageInfo: who sent an RPC or instantiation, when, through which view.
public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly int timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, int timestamp, PhotonView view)
	{
		this.sender = sender;
		this.timestamp = timestamp;
		photonView = view;
	}
}
