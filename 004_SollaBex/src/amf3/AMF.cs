/*
 * Holds the AMF0 format constants: the one-byte type markers that precede each encoded value, the
 * two boolean value bytes, a 65535 length limit, and UTF-8 as the encoding for string bytes.
 */
namespace SollaBex.amf3
{
	internal class AMF
	{
		/// <summary>
		/// 65535 is the largest length that an unsigned 16-bit prefix can hold.
		/// </summary>
		public const int LONG_STRING_LENGTH = 0xFFFF; // 65535

		// AMF 0 
		public const byte TYPE_NUMBER = 0x00;
		public const byte TYPE_BOOLEAN = 0x01;
		public const byte TYPE_STRING = 0x02;
		public const byte TYPE_OBJECT = 0x03;
		public const byte TYPE_MOVIECLIP = 0x04;
		public const byte TYPE_NULL = 0x05;
		public const byte TYPE_UNDEFINED = 0x06;
		public const byte TYPE_REFERENCE = 0x07;
		public const byte TYPE_MIXED_ARRAY = 0x08;
		public const byte TYPE_END_OF_OBJECT = 0x09;
		public const byte TYPE_ARRAY = 0x0A;
		public const byte TYPE_DATE = 0x0B;
		public const byte TYPE_LONG_STRING = 0x0C;
		public const byte TYPE_UNSUPPORTED = 0x0D;
		public const byte TYPE_RECORDSET = 0x0E;
		public const byte TYPE_XML = 0x0F;
		public const byte TYPE_CLASS_OBJECT = 0x10;
		public const byte TYPE_AMF3_OBJECT = 0x11;

		public const byte VALUE_TRUE = 0x01;
		public const byte VALUE_FALSE = 0x00;

		public static System.Text.Encoding CHARSET = System.Text.Encoding.UTF8;
	}
}
