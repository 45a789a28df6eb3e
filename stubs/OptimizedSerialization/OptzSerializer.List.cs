// Stand-in for OptimizedSerialization's OptzSerializer<TList, T>: binary write and read of a list (null allowed).
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
	public static class OptzSerializer<TList, T> where TList : class, ICollection<T>, new()
	{
		public static void Write(BinaryWriter aWriter, TList aList)
		{
			aWriter.Write(aList == null ? -1 : aList.Count);
			if (aList == null) return;
			foreach (T item in aList) OptzSerializer<T>.Write(aWriter, item);
		}

		/// <summary>Always gives a new list (or null), never fills the one passed in.</summary>
		public static void Read(BinaryReader aReader, ref TList aList)
		{
			int count = aReader.ReadInt32();
			if (count < 0) { aList = null; return; }
			TList list = new TList();
			for (int i = 0; i < count; ++i)
			{
				T item;
				OptzSerializer<T>.Read(aReader, out item);
				list.Add(item);
			}
			aList = list;
		}
	}
}
