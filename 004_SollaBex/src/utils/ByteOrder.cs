/*
 * Names the two byte orders that AMFBinaryWriter.Order selects between.
 */
namespace SollaBex.utils
{
	public enum ByteOrder
	{
		LittleEndian, BigEndian
	}
}
