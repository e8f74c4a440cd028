// Stand-in for the online game server: the console start, on the port of its first argument or GAME_SERVER.
using System;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER");
		int port = 8080;
		if (!string.IsNullOrEmpty(setting))
		{
			port = int.Parse(setting.Substring(setting.LastIndexOf(':') + 1));
		}
		using (GameServer server = GameServer.Start(port))
		{
			Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port);
			new ManualResetEvent(false).WaitOne();
		}
	}
}
