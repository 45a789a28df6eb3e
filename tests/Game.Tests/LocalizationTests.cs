using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using allalor.localization.driver;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;
using allalor.localization.driver.utils;
using Ionic.Zlib;
using SollaBex;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	/// <summary>
	/// Writes Localization/en/&lt;name&gt;.bytes under a fresh resource root as the loader reads it:
	/// zlib over the AMF3 form of a LocalizationSection whose guids are sorted ordinally.
	/// </summary>
	private static string WriteSection(string aName, Dictionary<string, string> aStrings)
	{
		var guids = new List<byte>();
		var strings = new List<byte>();
		var section = new allalor.localization.driver.messaging.LocalizationSection { sectionName = aName, cultureCode = "en", sortedByGuid = new List<List<int>>(), sortedByUTF = new List<int>() };
		foreach (var pair in aStrings.OrderBy(aPair => aPair.Key, StringComparer.Ordinal))
		{
			section.sortedByGuid.Add(new List<int> { guids.Count, strings.Count });
			guids.AddRange(StringConvertion.ToAmfByteArray(pair.Key));
			strings.AddRange(StringConvertion.ToAmfByteArray(pair.Value));
		}
		section.guids = guids.ToArray();
		section.strings = strings.ToArray();

		string root = Path.Combine(Path.GetTempPath(), "localization-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "Localization", "en"));
		File.WriteAllBytes(Path.Combine(root, "Localization", "en", aName + ".bytes"), ZlibStream.CompressBuffer(AMF3.serialize(section)));
		return root;
	}

	[Fact]
	public void LoadedSectionGivesItsStringsWithReplacementTags()
	{
		string root = WriteSection("dino_ui", new Dictionary<string, string> { { "wash", "Wash {name}!" }, { "feed", "Feed" }, { "repair", "Repair" } });
		StandInEngine.ResourceRoots.Add(root);
		LocalizationDriver driver = LocalizationDriver.Instance;
		driver.Reset();
		bool? loaded = null;
		try
		{
			driver.LoadSection("dino_ui", aSuccess => loaded = aSuccess);
			driver.AddReplacementTag(new StringReplacementTag("{name}", "Ty Rux"));

			Assert.True(loaded);
			Assert.Equal("Wash Ty Rux!", driver.GetString("dino_ui", "wash"));
			Assert.Equal("Repair", driver.GetString("dino_ui", "repair"));
			Assert.Equal("unknown_id", driver.GetString("dino_ui", "unknown_id"));
			Assert.Equal("feed", driver.GetString("dino_parent", "feed"));
		}
		finally
		{
			StandInEngine.ResourceRoots.Remove(root);
			driver.Reset();
		}
	}

	[Fact]
	public void AMissingSectionFileFailsItsLoad()
	{
		LocalizationDriver driver = LocalizationDriver.Instance;
		driver.Reset();
		bool? loaded = null;
		driver.LoadSection("dino_offline", aSuccess => loaded = aSuccess);
		Assert.False(loaded);
		Assert.Empty(driver.LoadedSectionNames);
	}
}
