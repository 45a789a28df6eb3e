/*
 * Tests census and template loading from JSON held in memory. CensusLoadingUtils parses a census
 * into CensusCache, recording each item's id, path, version, type, class name and archived flag.
 * TemplateLoader then fetches each TEMPLATE item's JSON through the same loader and stores it in
 * TemplateManager's cache as an instance of the named class. MemoryJsonLoader answers
 * synchronously, so every callback has fired by the time Load returns. Failures are reported as a
 * false result or a failed count rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using Xunit;

/// <summary>
/// The loader fills hardness and drops from JSON keys of the same names, while "id" and "name" land
/// in the base Template's Id and Name.
/// </summary>
public class TestRockTemplate : Template
{
	public int hardness;
	public List<string> drops;
}

/// <summary>Serves JSON texts from memory by path, answering at once.</summary>
public class MemoryJsonLoader : JSONLoader
{
	public readonly Dictionary<string, string> Files = new Dictionary<string, string>();

	/// <summary>
	/// The version is ignored. An unknown path leaves json null, and that null is passed to the
	/// callback before LoadImpl returns.
	/// </summary>
	protected override void LoadImpl(string path, int version, Action<string> completionCallback)
	{
		string json;
		Files.TryGetValue(path, out json);
		completionCallback(json);
	}
}

public class TemplateCensusTests
{
	/// <summary>
	/// The census holds two TEMPLATE items of class TestRockTemplate and one archived ASSETBUNDLE
	/// with an empty class name, so lookups by type can tell them apart.
	/// </summary>
	private const string CensusJson = "{\"elements\":[" +
		"{\"id\":\"rock_01\",\"path\":\"templates/rock_01.json\",\"version\":3,\"canonicalName\":\"TestRockTemplate\",\"type\":\"TEMPLATE\",\"archived\":false}," +
		"{\"id\":\"rock_02\",\"path\":\"templates/rock_02.json\",\"version\":1,\"canonicalName\":\"TestRockTemplate\",\"type\":\"TEMPLATE\",\"archived\":false}," +
		"{\"id\":\"bundle_01\",\"path\":\"bundles/a.unity3d\",\"version\":5,\"canonicalName\":\"\",\"type\":\"ASSETBUNDLE\",\"archived\":true}]}";

	[Fact]
	public void CensusJsonGivesItsItemsWithTypesAndVersions()
	{
		MemoryJsonLoader loader = new MemoryJsonLoader();
		loader.Files["census.json"] = CensusJson;
		// loaded stays null if the callback never fires, and Assert.True on a null bool? fails, so
		// that case is caught.
		bool? loaded = null;

		CensusLoadingUtils.Load("census.json", 1, loader, ok => loaded = ok);

		Assert.True(loaded);
		CensusItem item = CensusCache.Instance.Get("rock_01");
		Assert.Equal(3, item.Version);
		Assert.Equal("TEMPLATE", item.CensusItemType);
		Assert.Equal("templates/rock_01.json", item.Path);
		Assert.True(CensusCache.Instance.Get("bundle_01").Archived);
		// The count is 2 because the bundle is left out.
		Assert.Equal(2, CensusCache.Instance.GetByCensusItemType("TEMPLATE").Count);
		// Lookup by path returns the same CensusItem object as lookup by id.
		Assert.Same(item, CensusCache.Instance.GetByPath("templates/rock_01.json"));
	}

	[Fact]
	public void MalformedCensusReportsFailure()
	{
		MemoryJsonLoader loader = new MemoryJsonLoader();
		// The elements array is cut off, so parsing fails and the callback receives false.
		loader.Files["bad.json"] = "{\"elements\":[";
		bool? loaded = null;

		CensusLoadingUtils.Load("bad.json", 1, loader, ok => loaded = ok);

		Assert.False(loaded);
	}

	[Fact]
	public void TemplatesOfTheCensusFillTheTemplateCache()
	{
		MemoryJsonLoader loader = new MemoryJsonLoader();
		loader.Files["census.json"] = CensusJson;
		loader.Files["templates/rock_01.json"] = "{\"id\":\"rock_01\",\"name\":\"Granite\",\"hardness\":4,\"drops\":[\"ore\",\"gem\"]}";
		loader.Files["templates/rock_02.json"] = "{\"id\":\"rock_02\",\"name\":\"Chalk\",\"hardness\":1}";
		// The census is loaded first because the TemplateLoader overload without an item list
		// takes its items from CensusCache.
		CensusLoadingUtils.Load("census.json", 1, loader, ok => { });
		CensusItemLoader<Template>.ILoadingState done = null;

		new TemplateLoader(2).Load(loader, state => done = state, (item, template) => { });

		Assert.True(done.Success);
		Assert.Equal(2, done.Loaded);
		TestRockTemplate granite = TemplateManager.Instance.GetTemplate<TestRockTemplate>("rock_01");
		Assert.Equal("Granite", granite.Name);
		Assert.Equal(4, granite.hardness);
		Assert.Equal(new[] { "ore", "gem" }, granite.drops);
		// The ids are sorted because the order of GetByType is not part of the check. rock_02 has
		// no drops key and still loads.
		Assert.Equal(new[] { "rock_01", "rock_02" }, TemplateManager.Instance.TemplateCache.GetByType<TestRockTemplate>().Select(t => t.Id).OrderBy(i => i));
	}

	/// <summary>
	/// There are two failing cases, a class name that matches no type and truncated JSON for a
	/// known class. Each counts as one failed item and makes Success false.
	/// </summary>
	[Theory]
	[InlineData("NoSuchClass", "{\"id\":\"x\"}")]
	[InlineData("TestRockTemplate", "{\"id\":\"x\",\"hardn")]
	public void TemplateOfAnUnknownClassOrThatDoesNotParseFailsItsItem(string aClass, string aJson)
	{
		MemoryJsonLoader loader = new MemoryJsonLoader();
		CensusItem unknown = JsonItem("{\"id\":\"x\",\"path\":\"x.json\",\"version\":1,\"canonicalName\":\"" + aClass + "\",\"type\":\"TEMPLATE\"}");
		loader.Files["x.json"] = aJson;
		CensusItemLoader<Template>.ILoadingState done = null;

		new TemplateLoader(1).Load(new[] { unknown }, loader, state => done = state, (item, template) => { });

		Assert.Equal(1, done.Failed);
		Assert.False(done.Success);
	}

	/// <summary>
	/// Items are built from JSON, the same way the census file builds them.
	/// </summary>
	private static CensusItem JsonItem(string json)
	{
		return allalor.common.json.JSON.FromJson<CensusItem>(json);
	}
}
