/*
 * Declares reads of typed values, raw bytes and strings from a binary source, with a byte order
 * that each instance can switch through getEndian and setEndian.
 */
using SollaBex.utils;

namespace SollaBex.amf3
{
	public interface IDataInput
	{
		ByteOrder getEndian();
		void setEndian(ByteOrder endian);
		bool readBoolean();
		byte readByte();
		void readBytes(byte[] bytes);
		void readBytes(byte[] bytes, int offset);
		void readBytes(byte[] bytes, int offset, int length);
		double readDouble();
		float readFloat();
		int readInt();
		string readMultiByte(int length, string charSet);
		object readObject();
		short readShort();
		short readUnsignedByte();
		uint readUnsignedInt();
		int readUnsignedShort();
		string readUTF();
		string readUTFBytes(int length);
	}
}
