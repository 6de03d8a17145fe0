// Stand-in for PreviewLabs.PlayerPrefs, the saved-progress library: not its code, a small store
// of ints, strings and bools. Flush writes it to a file in Application.persistentDataPath and the
// first read after the folder changes loads that file, so progress survives a restart.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Store
		{
			get
			{
				if (loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values.Clear();
					if (File.Exists(loadedFrom))
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							int tab = line.IndexOf('\t');
							values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		static string Get(string key)
		{
			string value;
			return Store.TryGetValue(key, out value) ? value : null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(Get(key), out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Store[key] = value.ToString();
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key) ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Store[key] = value;
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			bool value;
			return bool.TryParse(Get(key), out value) ? value : defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			Store[key] = value.ToString();
		}

		public static void Flush()
		{
			var lines = new List<string>();
			foreach (var pair in Store)
				lines.Add(pair.Key + "\t" + pair.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
