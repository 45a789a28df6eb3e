/*
 * Checks three shared utilities through round trips: JSON writing and reading of a record that
 * holds an ObjectId under a renamed member, deep copying of a small node tree, and a keyed cache
 * with one secondary index. JsonRecord and ClonedNode are only data shapes for these checks.
 * ClonedNode's label is the cache's primary key and its child count is the secondary key.
 */
using System;
using System.Collections.Generic;
using allalor.common.caching;
using allalor.common.json;
using allalor.common.objectutils;
using FullSerializer;
using org.bson.types;
using Xunit;

public class JsonRecord
{
	/// <summary>
	/// The JSON member name is record_id, so the failing input below puts its object under that
	/// key.
	/// </summary>
	[fsProperty("record_id")]
	public ObjectId Id;
}

public class ClonedNode
{
	public string label;
	public List<ClonedNode> children = new List<ClonedNode>();
	public Dictionary<string, int> marks = new Dictionary<string, int>();
}

public class AllalorTests
{
	[Fact]
	public void JsonObjectIdsGoThroughTheirThreeMembersAndAMissingMemberFails()
	{
		ObjectId id = ObjectId.GenerateNewId();
		JsonRecord back = JSON.FromJson<JsonRecord>(JSON.ToJson(new JsonRecord { Id = id }));
		// Each of the three parts must come back unchanged on its own.
		Assert.Equal(new[] { id._time, id._machine, id._inc }, new[] { back.Id._time, back.Id._machine, back.Id._inc });

		// An object with _inc and _time but no _machine must raise exactly Exception, since
		// Assert.Throws rejects subclasses, and the message must name the absent member.
		Exception missing = Assert.Throws<Exception>(() => JSON.FromJson<JsonRecord>("{\"record_id\":{\"_inc\":1,\"_time\":2}}"));
		Assert.Contains("\"_machine\"", missing.Message);
	}

	[Fact]
	public void ClonerMakesADeepCopy()
	{
		ClonedNode source = new ClonedNode { label = "root" };
		source.children.Add(new ClonedNode { label = "leaf" });
		source.marks["a"] = 1;

		ClonedNode copy = Cloner.Clone(source);
		// These edits reach the source too unless the nested list, its items and the dictionary
		// are copied rather than shared.
		copy.children[0].label = "changed";
		copy.marks["a"] = 2;

		Assert.Equal("root", copy.label);
		Assert.NotSame(source.children[0], copy.children[0]);
		Assert.Equal("leaf", source.children[0].label);
		Assert.Equal(1, source.marks["a"]);
	}

	[Fact]
	public void CacheUpsertReplacesAndRemoveDropsFromEveryKey()
	{
		// label is the primary key, and the secondary key groups values by how many children they
		// have.
		Cache<ClonedNode, string> cache = new Cache<ClonedNode, string>(n => n.label);
		Cache<ClonedNode, string>.SecondaryKey<int> byChildren = cache.AddSecondaryKey(n => n.children.Count);
		ClonedNode first = new ClonedNode { label = "a" };
		ClonedNode second = new ClonedNode { label = "a" };
		second.children.Add(new ClonedNode());

		cache.Upsert(first);
		// second has the same primary key "a", so Upsert replaces first and moves the entry from
		// child-count bucket 0 to bucket 1.
		cache.Upsert(second);
		Assert.Same(second, cache["a"]);
		Assert.Empty(byChildren[0]);
		Assert.Single(byChildren[1]);
		// Put, unlike Upsert, rejects a primary key that is already present.
		Assert.Throws<ArgumentException>(() => cache.Put(new ClonedNode { label = "a" }));

		// Removing by primary key must also empty the secondary bucket.
		cache.Remove("a");
		Assert.Null(cache.Get("a"));
		Assert.Empty(byChildren[1]);
	}
}
