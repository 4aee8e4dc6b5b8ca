/*
 * Computes an MD5 digest of a string's UTF-8 bytes or of a byte array and returns it as 32
 * lowercase hex characters.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Braranex.SDK.Security.Hashing
{
    public static class MD5Hash
    {
        public static string GetMD5Hash(string value)
        {
            byte[] bts = System.Text.Encoding.UTF8.GetBytes(value);
            return GetMD5Hash(bts);
        }

        public static string GetMD5Hash(byte[] bytes)
        {
            MD5 md5Hasher = MD5.Create();

            byte[] data = md5Hasher.ComputeHash(bytes);

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i <= data.Length - 1; i++)
            {
                // "x2" writes each digest byte as two lowercase hex digits, e.g. 0x0A becomes
                // "0a", so 16 bytes give 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
}
