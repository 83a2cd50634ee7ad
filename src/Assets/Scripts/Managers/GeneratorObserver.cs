/*
 * Connects a Generator on the same object to Photon networking: state sync is passed to the
 * Generator's SerializeView on the sending side and DeserializeView on the receiving side, and the
 * LaunchGenerator RPC runs its Launch.
 */
using UnityEngine;

public class GeneratorObserver : MonoBehaviour
{
    ////////////////////////////////////////////////////////////////////////////////
    private Generator MyGenerator;
    private PhotonView _MyPhotonView;
    public PhotonView MyPhotonView
    {
        get
        {
            // The PhotonView is looked up on first access and cached for later calls.
            if ( this._MyPhotonView == null )
            {
                this._MyPhotonView = PhotonView.Get( this );
            }
            return this._MyPhotonView;
        }
    }

    private void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info )
    {
        // 送信
        if ( stream.isWriting )
        {
            this.MyGenerator.SerializeView( stream, info );
        }
        // 受信
        else
        {
            this.MyGenerator.DeserializeView( stream, info );
        }
    }

    [RPC]
    private void LaunchGenerator()
    {
        this.MyGenerator.Launch();
    }

    // Use this for initialization
    void Start ()
    {
        this.MyGenerator = this.transform.GetComponent<Generator>();
	}
}
