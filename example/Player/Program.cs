// The Player: starts the game from GameStartScene and runs its frames in real time, as Unity's
// player would. Usage: dotnet run --project example/Player [-- seconds]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		double limit = args.Length > 0 ? double.Parse(args[0]) : double.MaxValue;
		Scenes.RegisterAll();
		SceneManager.LoadScene("GameStartScene");

		const float frame = 1f / 30f;
		var clock = Stopwatch.StartNew();
		string scene = null;
		while (clock.Elapsed.TotalSeconds < limit)
		{
			double start = clock.Elapsed.TotalSeconds;
			EngineHost.Frame(frame);
			string now = SceneManager.GetActiveScene().name;
			if (now != scene)
				Console.WriteLine("[Player] scene " + (scene = now));
			int wait = (int)((start + frame - clock.Elapsed.TotalSeconds) * 1000);
			if (wait > 0)
				Thread.Sleep(wait);
		}
		return 0;
	}
}
