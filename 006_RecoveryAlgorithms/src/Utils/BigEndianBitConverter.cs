/*
 * Reads big-endian integers from a byte array whatever the host byte order. On little-endian hosts
 * each method copies the needed bytes, reversed, into a fresh array and decodes that at index 0.
 * On big-endian hosts BitConverter reads the array directly. SQLiteUtils uses it to read the
 * two-byte freeblock fields.
 */
using System;

namespace RecoveryAlgorithms.Utils

{
    public static class BigEndianBitConverter
    {
        public static short ToInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                // For example, bytes 0x01 0x02 at startIndex are reversed to 0x02 0x01, which
                // BitConverter on a little-endian host reads as 258.
                return BitConverter.ToInt16(ReverseBytes(value, startIndex, 2), 0);
            }
            else
            {
                return BitConverter.ToInt16(value, startIndex);
            }
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToUInt16(ReverseBytes(value, startIndex, 2), 0);
            }
            else
            {
                return BitConverter.ToUInt16(value, startIndex);
            }
        }

        public static int ToInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt32(ReverseBytes(value, startIndex, 4), 0);
            }
            else
            {
                return BitConverter.ToInt32(value, startIndex);
            }
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToUInt32(ReverseBytes(value, startIndex, 4), 0);
            }
            else
            {
                return BitConverter.ToUInt32(value, startIndex);
            }
        }

        public static long ToInt64(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.ToInt64(ReverseBytes(value, startIndex, 8), 0);
            }
            else
            {
                return BitConverter.ToInt64(value, startIndex);
            }
        }

        /// <summary>
        /// Copies count bytes starting at offset into a new array in reverse order and leaves the
        /// input array untouched. Because highCtr is predecremented, the first byte read lands in
        /// the last slot.
        /// </summary>
        private static byte[] ReverseBytes(byte[] inArray, int offset, int count)
        {
            int highCtr = count;
            byte[] returnArray = new byte[count];

            for (int ctr = offset; ctr < offset + count; ctr++)
            {
                returnArray[--highCtr] = inArray[ctr];
            }

            return returnArray;
        }
    }
}
