using System;
using System.Text;
using allalor.common.utils;

namespace allalor.localization.driver.utils
{
    /// <summary>
    /// Provides static methods for the interaction between probably deviant byte array converting from and to string.
    /// </summary>
    public static class StringConvertion
    {
        #region Methods

        /// <summary>
        /// Converts a string to a amf utf coded byte array.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <returns>A byte array in amf encoding.</returns>
        [Obsolete("Use ToAmfByteArray(string) instead.")]
        public static byte[] ToAMFByteArray(string str)
        {
            return ToAmfByteArray(str);
        }

        /// <summary>
        /// Converts a string to a amf utf coded byte array.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <returns>A byte array in amf encoding.</returns>
        public static byte[] ToAmfByteArray(string str)
        {
            // Format: a 2-byte big-endian byte length, then UTF-8 bytes; "hi" becomes 00 02 68 69.
            var utfData = Encoding.UTF8.GetBytes(str);
            var test = new byte[2];

            // The limit is Int16.MaxValue, not ushort, because the length is read back as a signed
            // short.
            if (utfData.Length > Int16.MaxValue)
            {
                throw new ArgumentException(string.Format("Trying to serialize a string that is '{0}' bytes long, maximum is {1}.", utfData.Length, Int16.MaxValue));
            }
            short length = (short)utfData.Length;

            #region hacked big2little_endian conversion
            // write the length big endian:
            // 1) high byte first
            // 2) low byte second
            test[0] = (byte)((length >> 8) & 0xFF);
            test[1] = (byte)((length >> 0) & 0xFF);
            #endregion
            return ArrayUtils.Concat(test, utfData);
        }

        /// <summary>
        /// Reads an utf coded byte array and converts it into the raw string.
        /// </summary>
        /// <param name="data">The data to read from.</param>
        /// <param name="startIndex">The start index in the data array.</param>
        /// <returns>A converted string.</returns>
        [Obsolete("Use ReadUtf(byte[]) instead.")]
        public static string ReadUTF(byte[] data, int startIndex = 0)
        {
            return ReadUtf(data, startIndex);
        }

        /// <summary>
        /// Reads an utf coded byte array and converts it into the raw string.
        /// </summary>
        /// <param name="data">The data to read from.</param>
        /// <param name="startIndex">The start index in the data array.</param>
        /// <returns>A converted string.</returns>
        public static string ReadUtf(byte[] data, int startIndex = 0)
        {
            const int UtfLength = sizeof(short);
            var lengthBytes = new byte[UtfLength];
            // The first two bytes at startIndex are the big-endian UTF-8 byte length of the
            // string.
            Array.Copy(data, startIndex, lengthBytes, 0, UtfLength);

            // Reversing to little-endian is needed only on little-endian hosts so BitConverter
            // reads the big-endian length correctly.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(lengthBytes);
            }

            short length = BitConverter.ToInt16(lengthBytes, 0);
            return Encoding.UTF8.GetString(data, startIndex + UtfLength, length);
        }
        #endregion
    }
}
