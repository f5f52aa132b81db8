// Stand-in for the iOS keychain plugin (KeyChainBinding): keeps one key and its value in a file under the engine's data folder, as the device keychain keeps them across installs.
using System.IO;

public static class KeyChainBinding
{
	const string FILE_NAME = "keychain.txt";

	static string FilePath
	{
		get { return Path.Combine(UnityEngine.EngineHost.DataRoot, FILE_NAME); }
	}

	/// <summary>
	/// Gives back the stored key and value, or nulls when nothing was stored.
	/// </summary>
	public static void GetKeyChainData(out string key, out string value)
	{
		key = null;
		value = null;
		if (File.Exists(FilePath) == false)
			return;

		string[] lines = File.ReadAllLines(FilePath);
		if (lines.Length >= 2)
		{
			key = lines[0];
			value = lines[1];
		}
	}

	public static void SetKeyChainData(string key, string value)
	{
		Directory.CreateDirectory(UnityEngine.EngineHost.DataRoot);
		File.WriteAllLines(FilePath, new string[] { key, value });
	}
}
