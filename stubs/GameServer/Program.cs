// Stand-in for the game server and the web endpoints the game calls: starts both on 127.0.0.1.
using System;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Options (each also an environment setting):
	///   --port N            game port (GAME_SERVER_PORT, default 6251)
	///   --http N            notice file and log sink port (GAME_SERVER_HTTP_PORT, default 80; 0: off)
	///   --check N           seconds between keep-alive checks sent to a logged-in client
	///                       (GAME_SERVER_CHECK_SECONDS, default 30; 0: off)
	///   --notice TEXT       notice file body, "ver~notice1~notice2" (GAME_SERVER_NOTICE)
	///   --player ID:NAME    a returning player (tutorial done) for that account id; may repeat
	///                       (GAME_SERVER_PLAYERS, comma separated)
	///   --event ID:MINUTES  a timer event (timer_event.csv) running for that many minutes from the
	///                       start, shown to each player who logs in meanwhile; may repeat
	///                       (GAME_SERVER_EVENTS, comma separated)
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = Setting("GAME_SERVER_PORT", 6251);
			int httpPort = Setting("GAME_SERVER_HTTP_PORT", 80);
			int check = Setting("GAME_SERVER_CHECK_SECONDS", 30);
			string notice = Environment.GetEnvironmentVariable("GAME_SERVER_NOTICE");
			if (string.IsNullOrEmpty(notice))
				notice = "1~Welcome to the test server.~Have a good game.~No maintenance is planned.";
			string players = Environment.GetEnvironmentVariable("GAME_SERVER_PLAYERS") ?? string.Empty;
			string events = Environment.GetEnvironmentVariable("GAME_SERVER_EVENTS") ?? string.Empty;

			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--port": port = int.Parse(value); i++; break;
					case "--http": httpPort = int.Parse(value); i++; break;
					case "--check": check = int.Parse(value); i++; break;
					case "--notice": notice = value; i++; break;
					case "--player": players += "," + value; i++; break;
					case "--event": events += "," + value; i++; break;
					default:
						Console.Error.WriteLine("unknown option " + args[i]);
						Console.Error.WriteLine("usage: GameServer [--port 6251] [--http 80] [--check 30] [--notice TEXT] [--player ID:NAME]... [--event ID:MINUTES]...");
						return 2;
				}
			}

			Server server = new Server(port, check);
			foreach (string entry in players.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idName = entry.Split(new[] { ':' }, 2);
				PlayerState player = server.Players.Create(idName[0], idName.Length > 1 ? idName[1] : idName[0]);
				player.TutorialGrade = 12;
				player.AddReturningHoldings();
				Server.Log("player '" + player.Name + "' for account '" + player.AccountID + "' csn " + player.CSN);
			}
			foreach (string entry in events.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idMinutes = entry.Split(':');
				server.StartTimerEvent(int.Parse(idMinutes[0]), short.Parse(idMinutes[1]));
				Server.Log("timer event " + idMinutes[0] + " for " + idMinutes[1] + " minutes");
			}
			server.Start();
			if (httpPort > 0)
				new WebServer(httpPort, notice).Start();

			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		static int Setting(string name, int defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			int result;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out result))
				return result;
			return defaultValue;
		}
	}
}
