// Stand-in for the ART analytics SDK's ArtWrapper: each LTV event is recorded here and sent nowhere.
using System.Collections.Generic;

public static class ArtWrapper
{
	public class Ltv
	{
		public int cvPointId;
		public string option;
		public string userId;
		public Dictionary<string, string> args;
	}

	/// <summary>送られた LTV イベント(どこへも送られない)。</summary>
	public static readonly List<Ltv> Sent = new List<Ltv>();

	public static void sendLtv(int cvPointId, string option, string userId, Dictionary<string, string> args = null)
	{
		Sent.Add(new Ltv { cvPointId = cvPointId, option = option, userId = userId, args = args });
	}
}
