// Stand-in for the Unity 4 engine: AssetBundle in the stand-in's own bundle format, the web bundle
// header ("UnityWeb", "3.x.x") followed by a JSON list of assets (a blank texture of a size, a silent
// clip of a length), which the game-server stand-in writes with EngineHost.PackAssetBundle. Also Resources: text assets read from the Resources folder shipped
// beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		class Entry
		{
			public string name { get; set; }
			public string type { get; set; }
			public int width { get; set; }
			public int height { get; set; }
			public float length { get; set; }
			public int frequency { get; set; }
		}

		static readonly byte[] s_Header = Encoding.ASCII.GetBytes("UnityWeb\03.x.x\0");

		List<Entry> m_Entries;

		internal static AssetBundle Read(byte[] data)
		{
			if (data == null || data.Length < s_Header.Length || !data.AsSpan(0, s_Header.Length).SequenceEqual(s_Header))
			{
				return null;
			}
			try
			{
				List<Entry> entries = JsonSerializer.Deserialize<List<Entry>>(data.AsSpan(s_Header.Length));
				return entries == null ? null : new AssetBundle { m_Entries = entries };
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static byte[] Write(IEnumerable<Object> assets)
		{
			List<Entry> entries = new List<Entry>();
			foreach (Object asset in assets)
			{
				Entry e = new Entry { name = asset.name, type = asset.GetType().Name };
				if (asset is Texture t)
				{
					e.width = t.width;
					e.height = t.height;
				}
				else if (asset is AudioClip c)
				{
					e.length = c.length;
					e.frequency = c.frequency;
				}
				entries.Add(e);
			}
			return s_Header.Concat(JsonSerializer.SerializeToUtf8Bytes(entries)).ToArray();
		}

		public Object Load(string name, Type type)
		{
			Entry e = m_Entries.FirstOrDefault(x => x.name == name && (type == typeof(Object) || x.type == type.Name));
			return e == null ? null : Make(e);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = m_Destroyed ? null : Load(name, type) };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Destroyed = true;
		}

		static Object Make(Entry e)
		{
			switch (e.type)
			{
				case nameof(Texture2D):
					return new Texture2D(e.width, e.height) { name = e.name };
				case nameof(AudioClip):
					return AudioClip.Create(e.name, (int)(e.length * e.frequency), 2, e.frequency, false, false);
				default:
					return new TextAsset { name = e.name };
			}
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string candidate in new[] { file, file + ".txt", file + ".json", file + ".xml", file + ".bytes" })
			{
				if (File.Exists(candidate))
				{
					return new TextAsset { name = Path.GetFileNameWithoutExtension(path), text = File.ReadAllText(candidate) };
				}
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static partial class EngineHost
	{
		/// <summary>Writes assets in the stand-in's bundle format (for the game-server stand-in).</summary>
		public static byte[] PackAssetBundle(params Object[] assets)
		{
			return AssetBundle.Write(assets);
		}
	}
}
