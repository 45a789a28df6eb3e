/*
 * Gives read access to an AMF input. Primitive values and raw bytes come straight from the input's
 * reader, while readObject hands the same input to the deserializer so that a nested value is read
 * from the current position. Byte order is kept on that reader, so setEndian acts on the reader
 * and not on this wrapper.
 */
using System.Text;
using SollaBex.utils;
using SollaBex.baseobject;

namespace SollaBex.amf3
{
	public class DataInput : IDataInput
	{
		private Input input;
		private Deserializer deserializer;
		private AMFBinaryReader buffer;

		public DataInput( Input input, Deserializer deserializer )
		{
			this.input = input;
			this.deserializer = deserializer;
			this.buffer = input.getBuffer();
		}

		public ByteOrder getEndian( )
		{
			return buffer.Order;
		}

		public void setEndian ( ByteOrder endian )
		{
			buffer.Order = endian;
		}

		public bool readBoolean( )
		{
			return buffer.ReadBoolean();
		}

		public byte readByte( )
		{
			return buffer.ReadByte();
		}

		public void readBytes( byte[] bytes )
		{
			// A null array is skipped and nothing is read.
			if ( bytes != null )
			{
				buffer.Read( bytes, 0, bytes.Length );
			}
		}

		public void readBytes( byte[] bytes, int offset )
		{
			// The count is the array room after offset, so the read never asks for more than the array holds.
			buffer.Read( bytes, offset, bytes.Length - offset );
		}

		public void readBytes( byte[] bytes, int offset, int length )
		{
			buffer.Read( bytes, offset, length );
		}

		public double readDouble( )
		{
			return buffer.ReadDouble();
		}

		public float readFloat( )
		{
			return buffer.ReadSingle();
		}

		public int readInt( )
		{
			return buffer.ReadInt32();
		}

		public string readMultiByte( int length, string charSet )
		{
			// Encoding.GetEncoding throws when the name is not a known character set.
			Encoding encoding = Encoding.GetEncoding( charSet );
			byte[] bytes = buffer.ReadBytes( length );
			string str = encoding.GetString( bytes );
			return str;
		}

		public object readObject( )
		{	
			return deserializer.deserialize( input, typeof( object ) );
		}

		public short readShort( )
		{
			return buffer.ReadInt16();
		}

		public short readUnsignedByte( )
		{
			// A byte is already unsigned, and widening it to short keeps its value in 0 to 255.
			return buffer.ReadByte();
		}

		public uint readUnsignedInt( )
		{
			return buffer.ReadUInt32();
		}

		public int readUnsignedShort( )
		{
			// Casting through ushort turns a read of 0xFFFF into 65535 instead of -1.
			return (ushort)buffer.ReadInt16();
		}

		public string readUTF( )
		{
			// The length is an unsigned 16-bit prefix, so it is in 0 to 65535.
			int length = readUnsignedShort();
			return readUTFBytes( length );
		}

		public string readUTFBytes( int length )
		{
			// No length prefix is read here; the caller supplies the byte count, as readUTF does.
			byte[] bytes = buffer.ReadBytes( length );

			string output = AMF3.CHARSET.GetString( bytes );

			return output;
		}
	}
}
