/*
 * Computes a 32-bit MurmurHash2-style hash with uint arithmetic, reading words through
 * BitConverter, which uses the machine's byte order. Empty input returns 0. Full words are mixed
 * into h, the one to three trailing bytes are XORed in, and a final shift-multiply-shift spreads
 * the bits.
 */
using System;

namespace Braranex.SDK.Security.Hashing
{
    public class MurmurHash2Simple
    {
        private const uint m = 0x5BD1E995;
        private const int r = 24;

        public uint Hash(byte[] data)
        {
            return Hash(data, 0xc58f1a7b);
        }

        public uint Hash(byte[] data, uint seed)
        {
            int length = data.Length;
            if (length == 0)
                return 0;
            uint h = seed ^ (uint)length;
            int currentIndex = 0;
            while (length >= 4)
            {
                // BitConverter reads the four bytes at currentIndex without moving it, so
                // currentIndex is advanced by 4 separately below.
                uint k = BitConverter.ToUInt32(data, currentIndex);
                k *= m;
                k ^= k >> r;
                k *= m;

                h *= m;
                h ^= k;
                currentIndex += 4;
                length -= 4;
            }
            switch (length)
            {
                case 3:
                    // Takes the first two trailing bytes as a 16-bit value; the third, when
                    // present, goes into bits 16 to 23.
                    h ^= BitConverter.ToUInt16(data, currentIndex);
                    h ^= ((uint)data[currentIndex + 2]) << 16;
                    h *= m;
                    break;
                case 2:
                    h ^= BitConverter.ToUInt16(data, currentIndex);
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
