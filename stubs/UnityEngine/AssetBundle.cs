// Stand-in for UnityEngine's AssetBundle (WWW.assetBundle): a bundle file is a zip of resource files, each under its
// path as in Resources with its extension; Load gives a file as a text asset, or a blank placeholder of another asset type.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();

		internal AssetBundle(byte[] zipBytes)
		{
			using (ZipArchive zip = new ZipArchive(new MemoryStream(zipBytes), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					MemoryStream bytes = new MemoryStream();
					using (Stream s = entry.Open())
						s.CopyTo(bytes);
					string path = entry.FullName;
					m_Files[path.Substring(0, path.Length - Path.GetExtension(path).Length)] = bytes.ToArray();
				}
			}
		}

		/// <summary>The asset at the resource path (no extension); null when the bundle has none.</summary>
		public Object Load(string name, Type type)
		{
			byte[] bytes;
			if (!m_Files.TryGetValue(name, out bytes))
				return null;
			string file = name.Substring(name.LastIndexOf('/') + 1);
			return typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object) ? new TextAsset(bytes) { name = file } : Resources.Placeholder(type, file);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Files.Clear();
		}
	}
}
