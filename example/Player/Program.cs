// The Player: starts the game from GameStartScene and runs its frames in real time, as Unity's
// player would. The console's Enter is the device's Return key (on the title screen: log in),
// "esc" is its back key, and other text is typed into the scene's text field (the character name,
// the chat line, the coupon).
// Usage: dotnet run --project example/Player [-- seconds]; env PLAYER_DATA: the device's data folder
// (a second device beside the first)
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
		if (Environment.GetEnvironmentVariable("PLAYER_DATA") != null)
			EngineHost.DataRoot = Environment.GetEnvironmentVariable("PLAYER_DATA");
		Scenes.RegisterAll();
		EngineHost.SceneBuilt += name => Console.WriteLine("[Player] scene " + name);
		SceneManager.LoadScene("GameStartScene");

		Thread keys = new Thread(ReadKeys);
		keys.IsBackground = true;
		keys.Start();

		// one FixedUpdate a frame, as the game's fixed step is 0.02 s
		const float frame = 1f / 50f;
		var clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < limit && !EngineHost.Quitting)
		{
			double start = clock.Elapsed.TotalSeconds;
			EngineHost.Frame(frame);
			PlayerConsole.RunQueued();
			TypeIntoField();
			int wait = (int)((start + frame - clock.Elapsed.TotalSeconds) * 1000);
			if (wait > 0)
				Thread.Sleep(wait);
		}
		return 0;
	}

	// the last text typed at the console, until a scene's text field takes it
	public static string Typed;

	// typed text the scene does not take itself goes into its input field, an open popup's first
	// (the coupon, the device code), then an open window's (the friend search), else the scene's
	// (the chat)
	static void TypeIntoField()
	{
		string typed = Typed;
		UIInput field = null;
		if (typed == null)
			return;
		foreach (PopupUIWindowBase popup in UnityEngine.Object.FindObjectsOfType<PopupUIWindowBase>())
		{
			foreach (UIInput input in popup.GetComponentsInChildren<UIInput>())
				field = field ?? input;
		}
		foreach (UIWindowBase window in UnityEngine.Object.FindObjectsOfType<UIWindowBase>())
		{
			foreach (UIInput input in window.GetComponentsInChildren<UIInput>())
				field = field ?? input;
		}
		field = field ?? UnityEngine.Object.FindObjectOfType<UIInput>();
		if (field == null)
			return;
		field.value = typed;
		Typed = null;
	}

	static void ReadKeys()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "esc")
				EngineHost.PressKey(KeyCode.Escape);
			else if (PlayerConsole.Queue(line))
				continue;
			else if (line.Length == 0)
				EngineHost.PressKey(KeyCode.Return);
			else
				Typed = line;
		}
	}
}
