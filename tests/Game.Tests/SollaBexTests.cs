/*
 * Round-trips objects through the AMF3 serializer: a typed class with primitive fields, lists, a
 * dictionary and one object held by two fields; a class that writes and reads its own body through
 * IExternalizable; and a malformed stream that must fail with DeserializationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SollaBex;
using SollaBex.amf3;
using SollaBex.attribute;
using SollaBex.exception;
using Xunit;

/// <summary>
/// The alias is the class name carried in the stream, which deserialize maps back to this type so
/// IsType succeeds.
/// </summary>
[RemoteClass(alias = "tests.Creature")]
public class AmfCreature
{
	public string name;
	public int level;
	public double weight;
	public bool tame;
	public List<string> tags;
	public List<int> scores;
	public Dictionary<string, object> stats;
	public AmfCreature friend;
	public AmfCreature rival;
}

[RemoteClass(alias = "tests.Packed")]
public class AmfPacked : IExternalizable
{
	public int code;
	public string label;

	public void readExternal(IDataInput input)
	{
		// Reads in the order writeExternal writes, an int then a UTF string; these calls alone
		// shape the body.
		code = input.readInt();
		label = input.readUTF();
	}

	public void writeExternal(IDataOutput output)
	{
		output.writeInt(code);
		output.writeUTF(label);
	}
}

public class SollaBexTests
{
	[Fact]
	public void TypedObjectRoundTripsWithArraysDictionaryAndSharedReference()
	{
		AmfCreature shared = new AmfCreature { name = "Ty", level = 2 };
		AmfCreature source = new AmfCreature
		{
			name = "Rex", level = 7, weight = 1.5, tame = true,
			tags = new List<string> { "red", "big" },
			scores = new List<int> { 3, 5, 8 },
			stats = new Dictionary<string, object> { { "hp", 40 }, { "kind", "tank" } },
			friend = shared, rival = shared,
		};

		AmfCreature copy = Assert.IsType<AmfCreature>(AMF3.deserialize(AMF3.serialize(source)));

		Assert.Equal("Rex", copy.name);
		Assert.Equal(7, copy.level);
		Assert.Equal(1.5, copy.weight);
		Assert.True(copy.tame);
		Assert.Equal(new[] { "red", "big" }, copy.tags);
		Assert.Equal(new[] { 3, 5, 8 }, copy.scores);
		// Convert.ToInt32 keeps the check independent of the numeric type the decoder returns for
		// 40.
		Assert.Equal(40, Convert.ToInt32(copy.stats["hp"]));
		Assert.Equal("tank", copy.stats["kind"]);
		Assert.Equal("Ty", copy.friend.name);
		// Same, not merely equal: both fields decode to one instance, so the shared reference
		// survives instead of being duplicated.
		Assert.Same(copy.friend, copy.rival);
	}

	[Fact]
	public void ExternalizableObjectWritesAndReadsItsOwnBody()
	{
		AmfPacked copy = Assert.IsType<AmfPacked>(AMF3.deserialize(AMF3.serialize(new AmfPacked { code = 42, label = "ore" })));

		Assert.Equal(42, copy.code);
		Assert.Equal("ore", copy.label);
	}

	[Fact]
	public void StringReferenceToNothingFailsAsDeserializationException()
	{
		// An object marker (0x0A) whose class name is a string reference (index 0) with no string read before it.
		Assert.Throws<DeserializationException>(() => AMF3.deserialize(new byte[] { 0x0A, 0x0B, 0x00 }));
	}
}
