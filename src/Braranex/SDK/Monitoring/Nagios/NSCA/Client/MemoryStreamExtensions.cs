/*
 * Writes values into a MemoryStream as big-endian integers and as fixed-width, zero-padded ASCII
 * fields.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;



namespace Braranex.SDK.Monitoring.Nagios.NSCA.Client
{
    public static class MemoryStreamExtensions
    {
        public static void WriteShort(this MemoryStream stream, short value)
        {
            var bytes = new Byte[2];

            bytes[1] = (byte)(value & 0xFF);
            // The most significant byte comes first, so 0x1234 is written as 12 34.
            bytes[0] = (byte)((value >> 8) & 0xFF);

            stream.Write(bytes, 0, bytes.Length);
        }

        public static void WriteInt(this MemoryStream stream, int value)
        {
            var bytes = new Byte[4];

            bytes[3] = (byte)(value & 0xFF);
            bytes[2] = (byte)((value >> 8) & 0xFF);
            bytes[1] = (byte)((value >> 16) & 0xFF);
            // 0x01020304 is written as 01 02 03 04.
            bytes[0] = (byte)((value >> 24) & 0xFF);

            stream.Write(bytes, 0, bytes.Length);
        }

        public static void WriteFixedString(this MemoryStream stream, string value, int size)
        {
            // A null string writes nothing, while an empty string writes size zero bytes.
            if (value == null) return;

            var bytes = new byte[size];

            if (value.Length == 0)
            {
                stream.Write(bytes, 0, bytes.Length);
                return;
            }

            // copy at most size characters.
            if (value.Length > size)
                value = value.Substring(0, size);

            var valueBytes = Encoding.ASCII.GetBytes(value);
            // Unused trailing bytes stay zero, so "ab" with size 4 gives 61 62 00 00. Non-ASCII
            // characters become '?'.
            Buffer.BlockCopy(valueBytes, 0, bytes, 0, Math.Min(size, valueBytes.Length));

            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
