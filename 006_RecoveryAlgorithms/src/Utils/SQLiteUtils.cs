/*
 * Low-level helpers for reading raw SQLite page bytes: bit tests, variable-length integer
 * decoding, and reading freeblock headers in a b-tree page. Multi-byte fields are big-endian and
 * are read through BigEndianBitConverter. Freeblock offsets are counted from the start of the
 * page.
 */
using System;
using System.Linq;

namespace RecoveryAlgorithms.Utils
{
    public static class SQLiteUtils
    {
        /// <summary>
        /// Index 0 is the most significant bit, so GetBit(0x80, 0) and GetBit(0x01, 7) are both
        /// true; an index outside 0..7 throws.
        /// </summary>
        public static bool GetBit(byte byt, int index)
        {
            if (index < 0 || index > 7)
            {
                throw new ArgumentOutOfRangeException();
            }

            int shiftby = 7 - index;
            byte mask = (byte)(1 << shiftby);
            byte masked_value = (byte)(byt & mask);

            // returns true if 1 and false if 0
            return (!(masked_value == 0));
      
        }

        /// <summary>
        /// Returns a two-element array holding the decoded value and the number of bytes it used. A
        /// first byte below 0x80 is the whole value, so 0x05 gives {5, 1}.
        /// </summary>
        public static int[] ParseVarInt(byte[] varIntArray, long offset)
        {
            bool consumed = false;
            var i = offset;
            int value = 0;

            if (varIntArray[i] < 0x80)
            {
                value = varIntArray[i];
                return new[] { value, (int)(i + 1 - offset) };
            }
            else
            {
                do
                {
                    if (GetBit(varIntArray[i], 0) && i < offset + 8) //7th bit is one
                    {
                        // Each continuation byte gives the next 7 bits, most significant first, so
                        // 0x81 0x01 gives {129, 2}.
                        value = (value << 7) + (varIntArray[i] - 128);
                    }
                    else
                    {
                        if (i == offset + 8) //the 9th byte gives all 8 of its bits, whatever its high bit
                        {
                            value = (value << 8) + varIntArray[i];
                            consumed = true;
                        }
                        else
                        {
                            value = (value << 7) + varIntArray[i];
                            consumed = true;
                        }
                    }

                    i = i + 1;

                } while (i < offset + 9 && !consumed);

                if (!consumed)
                {
                    throw new Exception("VarInt parsing error ...");
                }

                return new[] { value, (int)(i - offset) };

            }

        }


        public static void Print(byte[] array)
        {
            foreach (var item in array)
            {
            }
        }


        /// <summary>
        /// A freeblock starts with a two-byte offset to the next freeblock and then a two-byte
        /// size, both big-endian; this reads the size field at offset plus 2.
        /// </summary>
        public static int FreeblockSize(byte[] bTreePage, int freeblockOffsetFromPageStart)
        {
            byte[] sixBytes = bTreePage.Skip(freeblockOffsetFromPageStart).Skip(2).Take(2).ToArray();
            var size = BigEndianBitConverter.ToInt16(sixBytes, 0);

            return size;
        }

        public static int NextFreeblockOffset(byte[] bTreePage, int freeblockOffset)
        {
            byte[] bytes = bTreePage.Skip(freeblockOffset).Take(2).ToArray();
            var size = BigEndianBitConverter.ToInt16(bytes, 0);

            return size;
        }

        /// <summary>
        /// The returned bytes start at the freeblock itself, so the size covers its four header
        /// bytes as well as the data.
        /// </summary>
        public static byte[] FreeblockData(byte[] bTreePage, int freeblockOffsetFromPageStart)
        {
            var size = FreeblockSize(bTreePage, freeblockOffsetFromPageStart);
            var bytes = bTreePage.Skip(freeblockOffsetFromPageStart).Take(size).ToArray();

            return bytes;
        }


        /// <summary>
        /// Works for negatives too: -3 % 2 is -1, which is non-zero.
        /// </summary>
        public static bool IsOdd(long value)
        {
            return value % 2 != 0;
        }
    }
}
