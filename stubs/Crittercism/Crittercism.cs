// Stand-in for the Crittercism crash reporter: records an unhandled exception as a crash in a file under the engine's data folder, and tells the next run about it.
using System;
using System.IO;

public static class Crittercism
{
	const string FILE_NAME = "crittercism-crash.txt";

	static bool s_checked;
	static bool s_didCrash;
	static bool s_logUnhandledAsCrash;
	static string s_username;

	static string FilePath
	{
		get { return Path.Combine(UnityEngine.EngineHost.DataRoot, FILE_NAME); }
	}

	/// <summary>
	/// True when the previous run ended in a crash recorded here. The record is taken up once per run.
	/// </summary>
	public static bool DidCrashOnLastLoad()
	{
		if (s_checked == false)
		{
			s_checked = true;
			s_didCrash = File.Exists(FilePath);
			if (s_didCrash)
				File.Delete(FilePath);
		}
		return s_didCrash;
	}

	public static void SetLogUnhandledExceptionAsCrash(bool value)
	{
		if (value && s_logUnhandledAsCrash == false)
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		else if (value == false && s_logUnhandledAsCrash)
			AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
		s_logUnhandledAsCrash = value;
	}

	/// <summary>
	/// The user name that crash records carry.
	/// </summary>
	public static void SetUsername(string username)
	{
		s_username = username;
	}

	static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		Directory.CreateDirectory(UnityEngine.EngineHost.DataRoot);
		File.WriteAllText(FilePath, "user: " + s_username + Environment.NewLine + e.ExceptionObject);
	}
}
