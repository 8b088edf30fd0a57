// Stand-in for the Unity 4 engine (UnityEngine.PlayerPrefs): each value is kept with its type in
// PlayerPrefs.json under Application.persistentDataPath, written at each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Entry
		{
			public int? i { get; set; }
			public float? f { get; set; }
			public string s { get; set; }
		}

		static Dictionary<string, Entry> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, Entry> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath))
						: new Dictionary<string, Entry>();
				}
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		static Entry Get(string key) { return Values.TryGetValue(key, out Entry e) ? e : null; }
		/// <summary>
		/// Writes the file at every change, unlike Unity, which keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, Entry e) { Values[key] = e; Save(); }

		public static void SetInt(string key, int value) { Set(key, new Entry { i = value }); }
		public static void SetFloat(string key, float value) { Set(key, new Entry { f = value }); }
		public static void SetString(string key, string value) { Set(key, new Entry { s = value ?? "" }); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key)?.i ?? defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key)?.f ?? defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key)?.s ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
