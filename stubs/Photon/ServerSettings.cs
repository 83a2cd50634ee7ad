// Stand-in for Photon PUN's ServerSettings: where to connect. Kept only; no server is contacted.
public class ServerSettings
{
	public enum HostingOption
	{
		NotSet,
		PhotonCloud,
		SelfHosted,
		OfflineMode,
	}

	public HostingOption HostType;
	public string ServerAddress = string.Empty;
	public int ServerPort;
	public string AppID = string.Empty;
}
