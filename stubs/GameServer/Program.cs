// Stand-in for the game server, which can't be had: a console program that listens on loopback only
// and speaks the client's own framing (7B 7D, a u16 length, main and sub codes, every byte XOR A8).
// Each area's requests are answered in that area's file (Login.cs, Lobby.cs, ...), from the request,
// the state kept in <data>/server.json (accounts, roles and what each role owns) and the tables the
// client ships (Resources/Table beside the program). It adds no game rules beyond what a reply needs.
//   dotnet run --project stubs/GameServer [-- --port N --data <folder>]
// Port: 7100 by default, the port of the ServerData row that points the client here. Data folder:
// --data, else GAME_SERVER_DATA_PATH, else ~/.local/share/GameServer.
using System;
using System.IO;
using System.Threading;

public static class ServerProgram
{
	public const int DefaultPort = 7100;

	public static int Main(string[] args)
	{
		int port = DefaultPort;
		string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA_PATH");
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameServer");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--data")
				data = args[i + 1];
		}

		Server server = new Server(Path.GetFullPath(data));
		server.Start(port);
		Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port + ", data " + server.DataPath);

		ManualResetEvent quit = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			quit.Set();
		};
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
		quit.WaitOne();
		server.Stop();
		return 0;
	}
}
