// Stand-in for OptimizedSerialization's OptzSerializer<T>: binary write and read of the save games' single values.
using System;
using System.IO;
using UnityEngine;

namespace OptimizedSerialization
{
	/// <summary>int, long, float, bool, string (null allowed) and Quaternion.</summary>
	public static class OptzSerializer<T>
	{
		public static void Write(BinaryWriter aWriter, T aValue)
		{
			object v = aValue;
			if (typeof(T) == typeof(int)) aWriter.Write((int)v);
			else if (typeof(T) == typeof(long)) aWriter.Write((long)v);
			else if (typeof(T) == typeof(float)) aWriter.Write((float)v);
			else if (typeof(T) == typeof(bool)) aWriter.Write((bool)v);
			else if (typeof(T) == typeof(string))
			{
				aWriter.Write(v != null);
				if (v != null) aWriter.Write((string)v);
			}
			else if (typeof(T) == typeof(Quaternion))
			{
				Quaternion q = (Quaternion)v;
				aWriter.Write(q.x);
				aWriter.Write(q.y);
				aWriter.Write(q.z);
				aWriter.Write(q.w);
			}
			else throw new NotSupportedException("OptzSerializer cannot write " + typeof(T));
		}

		public static void Read(BinaryReader aReader, out T aValue)
		{
			object v;
			if (typeof(T) == typeof(int)) v = aReader.ReadInt32();
			else if (typeof(T) == typeof(long)) v = aReader.ReadInt64();
			else if (typeof(T) == typeof(float)) v = aReader.ReadSingle();
			else if (typeof(T) == typeof(bool)) v = aReader.ReadBoolean();
			else if (typeof(T) == typeof(string)) v = aReader.ReadBoolean() ? aReader.ReadString() : null;
			else if (typeof(T) == typeof(Quaternion))
			{
				float x = aReader.ReadSingle(), y = aReader.ReadSingle(), z = aReader.ReadSingle(), w = aReader.ReadSingle();
				v = new Quaternion(x, y, z, w);
			}
			else throw new NotSupportedException("OptzSerializer cannot read " + typeof(T));
			aValue = (T)v;
		}
	}
}
