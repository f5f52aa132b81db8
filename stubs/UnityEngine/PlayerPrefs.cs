// Stand-in for the Unity engine: PlayerPrefs, kept in a file under EngineHost.DataRoot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, string> s_Values;

		static string FilePath { get { return Path.Combine(EngineHost.DataRoot, "playerprefs.txt"); } }

		// lazily loads the file: one "key<TAB>value" line each, both escaped
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, string>();
					string file = FilePath;
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
					}
				}
				return s_Values;
			}
		}

		internal static void Unload()
		{
			lock (s_Lock)
				s_Values = null;
		}

		static void Set(string key, string value)
		{
			// Every change is written to the file at once, while Unity keeps changes in memory
			// until Save or the application quits.
			lock (s_Lock)
			{
				Values[key] = value;
				Write();
			}
		}

		static string Get(string key)
		{
			// Values are kept as untyped text, so GetString on a key set with SetInt gives the
			// number's text; Unity returns the default for a key of another type.
			lock (s_Lock)
			{
				string value;
				return Values.TryGetValue(key, out value) ? value : null;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values)
				sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			Directory.CreateDirectory(EngineHost.DataRoot);
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string s = Get(key);
			int v;
			return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string s = Get(key);
			float v;
			return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string s = Get(key);
			return s ?? defaultValue;
		}

		public static bool HasKey(string key) { return Get(key) != null; }

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
			{
				if (Values.Remove(key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock)
				Write();
		}
	}
}
