// Stand-in for OptimizedSerialization's OptzSerializer<TDict, TKey, TValue>: binary write and read of a dictionary (null allowed).
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
	public static class OptzSerializer<TDict, TKey, TValue> where TDict : class, IDictionary<TKey, TValue>, new()
	{
		public static void Write(BinaryWriter aWriter, TDict aDict)
		{
			aWriter.Write(aDict == null ? -1 : aDict.Count);
			if (aDict == null) return;
			foreach (KeyValuePair<TKey, TValue> pair in aDict)
			{
				OptzSerializer<TKey>.Write(aWriter, pair.Key);
				OptzSerializer<TValue>.Write(aWriter, pair.Value);
			}
		}

		/// <summary>Always gives a new dictionary (or null), never fills the one passed in.</summary>
		public static void Read(BinaryReader aReader, ref TDict aDict)
		{
			int count = aReader.ReadInt32();
			if (count < 0) { aDict = null; return; }
			TDict dict = new TDict();
			for (int i = 0; i < count; ++i)
			{
				TKey key;
				TValue value;
				OptzSerializer<TKey>.Read(aReader, out key);
				OptzSerializer<TValue>.Read(aReader, out value);
				dict[key] = value;
			}
			aDict = dict;
		}
	}
}
