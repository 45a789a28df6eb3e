// Stand-in for UnityEngine's PlayerPrefs: string values kept in <persistentDataPath>/PlayerPrefs.json, written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					string file = FilePath;
					s_Values = File.Exists(file)
						? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
						: new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		// Forgets what was read, so the next call reads the (maybe moved) folder again.
		internal static void Unload() { s_Values = null; }

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
		}

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : string.Empty;
		}
	}
}
