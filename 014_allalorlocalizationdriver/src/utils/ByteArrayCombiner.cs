/*
 * Concatenates two byte arrays into a new array, first then second; e.g. 3 bytes and 2 bytes give
 * 5.
 */
using System;

namespace allalor.localization.driver.utils
{
    public static class ByteArrayCombiner
    {
        public static byte[] Combine(byte[] first, byte[] second)
        {
            byte[] combined = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, combined, 0, first.Length);
            Buffer.BlockCopy(second, 0, combined, first.Length, second.Length);
            return combined;
        }
    }
}
