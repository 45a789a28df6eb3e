/*
 * Gives write access to an AMF output. Primitive values and raw bytes go straight to the output's
 * writer, and writeObject passes the same output to the serializer so that a nested value is added
 * at the current position.
 */
using System;
using System.Text;
using SollaBex.utils;
using SollaBex.baseobject;

namespace SollaBex.amf3
{
	public class DataOutput : IDataOutput
	{
		private Output output;
		private Serializer serializer;
		private AMFBinaryWriter buffer;

		public DataOutput( Output output, Serializer serializer )
		{
			this.output = output;
			this.serializer = serializer;
			this.buffer = output.getBuffer();
		}

		public ByteOrder getEndian( )
		{
			return buffer.Order;
		}
		
		public void setEndian ( ByteOrder endian )
		{
			buffer.Order = endian;
		}
		
		public void writeBoolean( bool value ) {
			// A boolean takes one byte: 1 for true and 0 for false.
			buffer.Write( (byte) (value ? 1 : 0 ) );
		}

		public void writeByte( byte value )
		{
			buffer.Write( value );
		}

		public void writeBytes( byte[] bytes )
		{
			buffer.Write( bytes );
		}

		public void writeBytes( byte[] bytes, int offset )
		{
			// Writes the tail of the array from offset; for example, a 10-byte array with offset 4
			// writes its last 6 bytes.
			buffer.Write( bytes, offset, bytes.Length - offset );
		}

		public void writeBytes( byte[] bytes, int offset, int length )
		{
			buffer.Write( bytes, offset, length );
		}

		public void writeDouble( double value )
		{
			buffer.Write( value );
		}

		public void writeFloat( float value )
		{
			buffer.Write( value );
		}

		public void writeInt( int value )
		{
			buffer.Write( value );
		}

		public void writeMultiByte( string value, string encoding )
		{
			Encoding encoder = Encoding.GetEncoding( encoding );

			byte[] bytes = encoder.GetBytes( value );
			buffer.Write( bytes );
		}

		public void writeObject( object value )
		{
			serializer.serialize( output, value );
		}

		public void writeShort( short value )
		{
			buffer.Write( value );
		}

		public void writeUnsignedInt( uint value )
		{
			buffer.Write( value );
		}

		public void writeUTF( string value )
		{
			// The prefix counts UTF-8 bytes, not characters. A length of 40000 becomes the short
			// -25536 through the unchecked cast, and its two bytes still carry the value 40000.
			byte[] bytes = AMF3.CHARSET.GetBytes( value );

			// Convert.ToUInt16 throws OverflowException when the UTF-8 form is longer than 65535
			// bytes.
			buffer.Write( unchecked( (short) Convert.ToUInt16( bytes.Length ) ) );
			buffer.Write( bytes );
		}

		public void writeUTFBytes( string value )
		{
			// No length prefix is written, so a reader must get the byte count some other way.
			buffer.Write( AMF3.CHARSET.GetBytes( value ) );
		}
	}
}
