// Stand-in for Photon's ExitGames.Client.Photon.Lite.EventCaching: how the server would keep a raised event.
namespace ExitGames.Client.Photon.Lite
{
	public enum EventCaching
	{
		DoNotCache,
		AddToRoomCache,
		AddToRoomCacheGlobal,
	}
}
