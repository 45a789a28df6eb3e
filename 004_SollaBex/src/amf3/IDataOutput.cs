/*
 * Declares the writes an externalizable object can make: single primitives, whole or partial byte
 * arrays, strings in three forms, and nested objects, all under a byte order that getEndian and
 * setEndian read and change.
 */
using SollaBex.utils;

namespace SollaBex.amf3
{
	/// <summary>
	/// Writer contract for externalizable objects, the write side of <see cref="IDataInput"/>.
	/// </summary>
	public interface IDataOutput
	{
		ByteOrder getEndian();
		void setEndian(ByteOrder endian);
		void writeBoolean(bool value);
		void writeByte(byte value);
		void writeBytes(byte[] bytes);
		void writeBytes(byte[] bytes, int offset);
		void writeBytes(byte[] bytes, int offset, int length);
		void writeDouble(double value);
		void writeFloat(float value);
		void writeInt(int value);
		void writeMultiByte(string value, string encoding);
		void writeObject(object value);
		void writeShort(short value);
		void writeUnsignedInt(uint value);
		void writeUTF(string value);
		void writeUTFBytes(string value);
	}
}
