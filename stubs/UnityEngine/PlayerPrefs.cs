// Stand-in for Unity's PlayerPrefs: the phone's stored settings, kept as "key<TAB>value" lines in
// GAME_DATA/PlayerPrefs.txt so that they last from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		/// <summary>The folder of the phone's stored files: GAME_DATA, or game-data in the working folder.</summary>
		public static string DataFolder()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA");
			if (string.IsNullOrEmpty(dir)) dir = "game-data";
			Directory.CreateDirectory(dir);
			return dir;
		}

		static string FilePath() { return Path.Combine(DataFolder(), "PlayerPrefs.txt"); }

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(FilePath()))
			{
				foreach (string line in File.ReadAllLines(FilePath()))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return values;
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath(), lines);
		}

		public static int GetInt(string key)
		{
			string v;
			int i;
			return Values().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0;
		}

		public static string GetString(string key)
		{
			string v;
			return Values().TryGetValue(key, out v) ? v : "";
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			Save();
		}
	}
}
