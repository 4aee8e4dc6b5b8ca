/*
 * Computes a 32-bit MurmurHash2-style hash with uint arithmetic, reading whole four-byte words by
 * overlaying the byte array with a uint array. On little-endian hardware each word equals the one
 * MurmurHash2InlineBitConverter assembles by hand. The default seed and tail handling are also the
 * same, so both classes give the same hash there.
 */
using System.Runtime.InteropServices;

namespace Braranex.SDK.Security.Hashing
{
    public class MurmurHash2UInt32Hack
    {
        private const uint m = 0x5BD1E995;
        private const int r = 24;


        /// <summary>
        /// Both array references share offset 0, so UInts views the bytes of data four at a time in
        /// the machine's byte order.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct BytetoUInt32Converter
        {
            [FieldOffset(0)]
            public byte[] Bytes;

            [FieldOffset(0)]
            public uint[] UInts;
        }


        public uint Hash(byte[] data)
        {
            return Hash(data, 3314489979);
        }

        public uint Hash(byte[] data, uint seed)
        {
            int length = data.Length;
            if (length == 0)
                return 0;
            uint h = seed ^ (uint)length;
            int currentIndex = 0;

            BytetoUInt32Converter converter = new BytetoUInt32Converter { Bytes = data };
            uint[] hackArray = converter.UInts;

            // Loops on the byte count taken from data.Length; currentIndex counts uint words until
            // the conversion below.
            while (length >= 4)
            {
                uint k = hackArray[currentIndex++];
                k *= m;
                k ^= k >> r;
                k *= m;

                h *= m;
                h ^= k;
                length -= 4;
            }

            // Turns the word index into a byte index; e.g. with 7 bytes, 1 word is read,
            // currentIndex becomes 4 and the tail bytes are 4, 5 and 6.
            currentIndex *= 4; // fix the length

            switch (length)
            {
                case 3:
                    h ^= (ushort)((data[currentIndex++]) | ((data[currentIndex++]) << 8));
                    h ^= ((uint)data[currentIndex]) << 16;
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
