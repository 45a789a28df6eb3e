/*
 * Holds the AMF3 constants: the range a value must fall in to count as an AMF3 integer, the
 * one-byte type markers, the object encoding kinds, a set of AMF0 markers, and UTF-8 as the string
 * encoding.
 */
namespace SollaBex.amf3
{
	internal class AMF3
	{
		/// <summary>
		/// The range runs from -2^28 to 2^28-1, which is the span of a signed 29-bit integer, so
		/// 268435456 is already outside it.
		/// </summary>
		public const long MIN_INTEGER_VALUE = -268435456;
		public const long MAX_INTEGER_VALUE = 268435455;
		public const int	LONG_STRING_LENGTH = 0xFFFF; // 65535

		// AMF 3
		public const byte TYPE_UNDEFINED = 0x00;
		public const byte TYPE_NULL = 0x01;
		public const byte TYPE_BOOLEAN_FALSE = 0x02;
		public const byte TYPE_BOOLEAN_TRUE = 0x03;
		public const byte TYPE_INTEGER = 0x04;
		public const byte TYPE_NUMBER = 0x05;
		public const byte TYPE_STRING = 0x06;
		public const byte TYPE_XML_DOCUMENT = 0x07;
		public const byte TYPE_DATE = 0x08;
		public const byte TYPE_ARRAY = 0x09;
		public const byte TYPE_OBJECT = 0x0A;
		public const byte TYPE_XML = 0x0B;
		public const byte TYPE_AMF3_OBJECT = 0x11;
		public const byte TYPE_BYTEARRAY = 0x0C;
		public const byte TYPE_VECTOR_INT = 0x0D;
		public const byte TYPE_VECTOR_UINT = 0x0E;
		public const byte TYPE_VECTOR_NUMBER = 0x0F;
		public const byte TYPE_VECTOR_OBJECT = 0x10;
		public const byte TYPE_DICTIONARY = 0x11;

		public const byte TYPE_OBJECT_PROPERTY = 0x00;
		public const byte TYPE_OBJECT_EXTERNALIZABLE = 0x01;
		public const byte TYPE_OBJECT_VALUE = 0x02;
		public const byte TYPE_OBJECT_PROXY = 0x03;

		// AMF 0
		public const byte TYPE_BOOLEAN = 0x01;
		public const byte TYPE_MOVIECLIP = 0x04;
		public const byte TYPE_REFERENCE = 0x07;
		public const byte TYPE_MIXED_ARRAY = 0x08;
		public const byte TYPE_END_OF_OBJECT = 0x09;
		public const byte TYPE_LONG_STRING = 0x0C;
		public const byte TYPE_UNSUPPORTED = 0x0D;
		public const byte TYPE_RECORDSET = 0x0E;
		public const byte TYPE_CLASS_OBJECT = 0x10;
		public const byte VALUE_TRUE = 0x01;
		public const byte VALUE_FALSE = 0x00;

		public static System.Text.Encoding CHARSET = System.Text.Encoding.UTF8;
	}
}
