// Stand-in for Photon PUN's Room: the local room that create/join gives.
using System.Collections.Generic;

public class Room
{
	public readonly string name;
	public bool open = true;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterClientId;

	public Room(string name)
	{
		this.name = name;
	}

	public int playerCount
	{
		get { return players.Count; }
	}
}
