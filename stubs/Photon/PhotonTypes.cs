// Stand-in for Photon PUN's small types: PhotonTargets, ConnectionState, DisconnectCause, CloudServerRegion,
// the RPC attribute, RoomOptions, TypedLobby, RaiseEventOptions.
using System;
using ExitGames.Client.Photon.Lite;

/// <summary>RPC の宛先。</summary>
public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
}

public enum ConnectionState
{
	Disconnected,
	Connected,
}

/// <summary>切断理由。このスタンドインは接続に失敗しないので、値は出ない。</summary>
public enum DisconnectCause
{
}

public enum CloudServerRegion
{
	Japan,
}

/// <summary>PhotonView.RPC で呼べるメソッドの印。</summary>
[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute
{
}

public class RoomOptions
{
	public int maxPlayers;
	public ExitGames.Client.Photon.Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public class RaiseEventOptions
{
	public EventCaching CachingOption;
}
