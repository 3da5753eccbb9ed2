// Stand-in for the game's online quick-match server (NOT the real server).
// Usage: dotnet run --project stubs/GameServer -- PORT   (0 = pick a free port). Listens on 127.0.0.1 only.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 0);
		server.Start();
		Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
