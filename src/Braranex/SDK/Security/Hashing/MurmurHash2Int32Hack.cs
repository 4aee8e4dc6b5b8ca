/*
 * Runs the same MurmurHash2-style steps with signed int arithmetic. It reads four-byte words by
 * overlaying the byte array with an int array instead of assembling them byte by byte. Because h
 * and k are int, >> copies the sign bit, so the results are not the bit patterns the uint variants
 * give. The default seed also differs from theirs.
 */
using System.Runtime.InteropServices;

namespace Braranex.SDK.Security.Hashing
{
    public class MurmurHash2Int32Hack
    {
        private const int m = 0x5BD1E995;
        private const int r = 24;


        /// <summary>
        /// Both fields sit at offset 0, so assigning Bytes makes UInts refer to the same array,
        /// read as ints in the machine's byte order.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct BytetoInt32Converter
        {
            [FieldOffset(0)]
            public byte[] Bytes;

            [FieldOffset(0)]
            public int[] UInts;
        }


        public int Hash(byte[] data)
        {
            return Hash(data, 207155623);
        }

        public int Hash(byte[] data, int seed)
        {
            int length = data.Length;
            if (length == 0)
                return 0;
            int h = seed ^ length;
            int currentIndex = 0;

            BytetoInt32Converter converter = new BytetoInt32Converter { Bytes = data };
            int[] hackArray = converter.UInts;

            // The loop bound comes from data.Length, not hackArray, so only whole four-byte words
            // are read; currentIndex counts ints here.
            while (length >= 4)
            {
                int k = hackArray[currentIndex++];
                k *= m;
                k ^= k >> r;
                k *= m;

                h *= m;
                h ^= k;
                length -= 4;
            }

            // Converts the word count to a byte offset: 10 bytes read 2 words, so currentIndex
            // becomes 8 and the 2 tail bytes are at 8 and 9.
            currentIndex *= 4; // fix the length

            switch (length)
            {
                case 3:
                    h ^= (ushort)((data[currentIndex++]) | ((data[currentIndex++]) << 8));
                    h ^= ((int)data[currentIndex]) << 16;
                    h *= m;
                    break;
                case 2:
                    h ^= (ushort)((data[currentIndex++]) | ((data[currentIndex]) << 8));
                    h *= m;
                    break;
                case 1:
                    h ^= data[currentIndex];
                    h *= m;
                    break;
            }

            h ^= h >> 13;
            h *= m;
            h ^= h >> 15;

            return h;
        }
    }

}
