// Stand-in for the game's API server: the console start.
// dotnet run --project stubs/GameServer [--port N (default 18080)] [--data DIR]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 18080;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--data") data = args[++i];
			}
			Server server = new Server(data ?? Server.DefaultDataDir());
			port = server.Start(port);
			Console.WriteLine("game server on http://127.0.0.1:" + port + "/ data " + server.DataDir);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
