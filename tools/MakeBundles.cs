#:project ../Game.csproj
// Makes the CDN's asset bundles, cdn/bundles/V1/<name>, and their list, cdn/bundles/V1/bundles.json, from the folders of
// tools/bundles/<name>: a bundle is a zip of the folder's files under their resource path; a Localization/<lang>/<section>.json
// (string id to text) goes in as <section>.bytes, the zlib-compressed AMF3 LocalizationSection that the 014 driver reads,
// and the build's Resources get the same file (001_com/Resources/Localization), where a change of language finds its texts
// once the boot has closed the language bundle.
// Run from the repository root: dotnet run tools/MakeBundles.cs
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using allalor.localization.driver.utils;
using Ionic.Zlib;
using SollaBex;

string output = Path.Combine("cdn", "bundles", "V1");
List<object> list = new List<object>();
foreach (string folder in Directory.GetDirectories(Path.Combine("tools", "bundles")).OrderBy(f => f, StringComparer.Ordinal))
{
	MemoryStream zipBytes = new MemoryStream();
	using (ZipArchive zip = new ZipArchive(zipBytes, ZipArchiveMode.Create, true))
	{
		foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
		{
			string path = Path.GetRelativePath(folder, file).Replace('\\', '/');
			byte[] bytes = File.ReadAllBytes(file);
			if (path.StartsWith("Localization/") && path.EndsWith(".json"))
			{
				path = Path.ChangeExtension(path, ".bytes");
				bytes = Section(path.Split('/')[1], Path.GetFileNameWithoutExtension(path), MiniJSON.Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>);
				string shipped = Path.Combine("001_com", "Resources", path);
				Directory.CreateDirectory(Path.GetDirectoryName(shipped));
				File.WriteAllBytes(shipped, bytes);
			}
			ZipArchiveEntry entry = zip.CreateEntry(path);
			entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
			using (Stream s = entry.Open())
				s.Write(bytes, 0, bytes.Length);
		}
	}
	string name = Path.GetFileName(folder);
	File.WriteAllBytes(Path.Combine(output, name), zipBytes.ToArray());
	list.Add(new Dictionary<string, object> { { "name", name }, { "size", zipBytes.Length }, { "hash", Convert.ToHexString(SHA1.HashData(zipBytes.ToArray())).ToLowerInvariant() } });
}
File.WriteAllText(Path.Combine(output, "bundles.json"), MiniJSON.Json.Serialize(new Dictionary<string, object> { { "version", 1 }, { "bundles", list } }) + "\n");

// The section as the driver reads it: strings by id, ids sorted ordinally, each pair an offset in guids and in strings.
static byte[] Section(string aLanguage, string aName, Dictionary<string, object> aStrings)
{
	List<byte> guids = new List<byte>();
	List<byte> strings = new List<byte>();
	var section = new allalor.localization.driver.messaging.LocalizationSection { sectionName = aName, cultureCode = aLanguage, sortedByGuid = new List<List<int>>(), sortedByUTF = new List<int>() };
	foreach (KeyValuePair<string, object> pair in aStrings.OrderBy(p => p.Key, StringComparer.Ordinal))
	{
		section.sortedByGuid.Add(new List<int> { guids.Count, strings.Count });
		guids.AddRange(StringConvertion.ToAmfByteArray(pair.Key));
		strings.AddRange(StringConvertion.ToAmfByteArray((string)pair.Value));
	}
	section.guids = guids.ToArray();
	section.strings = strings.ToArray();
	return ZlibStream.CompressBuffer(AMF3.serialize(section));
}
