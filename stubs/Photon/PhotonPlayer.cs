// Stand-in for Photon PUN's PhotonPlayer: a player of the room (here only the local one).
public class PhotonPlayer
{
	public int ID;
	public string name = string.Empty;
	public readonly bool isLocal;

	public PhotonPlayer(bool isLocal, int id, string name)
	{
		this.isLocal = isLocal;
		ID = id;
		this.name = name;
	}
}
