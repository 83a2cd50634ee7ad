// Stand-in for Photon PUN's Photon.MonoBehaviour: a MonoBehaviour that reaches the PhotonView of its object.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return PhotonView.Get(this); }
		}
	}
}
