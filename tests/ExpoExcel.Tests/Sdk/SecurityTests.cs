/*
 * Round-trip and consistency checks for the SDK's encryptors, its Cryptography helpers and its MD5
 * and MurmurHash2 hashers. Encryptors come from EncryptorFactory for each EncryptionTypes value.
 * The same text and password are encrypted, decrypted, and decrypted again with another key. The
 * hash tests compare the three MurmurHash2 classes with one another, and with the int and long
 * extension methods, over inputs of every tail length.
 */
using System.Linq;
using System.Text;
using Braranex.SDK;
using Braranex.SDK.Security;
using Braranex.SDK.Security.Hashing;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class SecurityTests
    {
        /// <summary>
        /// The password is 18 characters long. The text mixes ASCII with €, an en dash and an
        /// accented letter, so the round trip must survive non-ASCII characters.
        /// </summary>
        const string Password = "Sixteen+Chars-Key!", Text = "Prezzo: 10 € – città";

        [Theory]
        [InlineData(EncryptionTypes.None)]
        [InlineData(EncryptionTypes.Xor)]
        [InlineData(EncryptionTypes.TripleDES)]
        [InlineData(EncryptionTypes.Rijndael128)]
        public void EveryEncryptorGivesBackTheTextAndOnlyNoneLeavesItReadable(EncryptionTypes type)
        {
            var encryptor = EncryptorFactory.CreateEncryptor(type);
            var secret = encryptor.Encrypt(Text, Password);

            Assert.Equal(Text, encryptor.Decrypt(secret, Password));
            // Only None returns the input unchanged; every other type must produce different text.
            Assert.Equal(type == EncryptionTypes.None, secret == Text);
            if (type == EncryptionTypes.None) return;
            string withOtherKey;
            // A wrong key may throw CryptographicException or return other text. Both count as not
            // recovering the original, with null standing for the throw.
            try { withOtherKey = encryptor.Decrypt(secret, "Another+Sixteen-Key"); }
            catch (System.Security.Cryptography.CryptographicException) { withOtherKey = null; }
            Assert.NotEqual(Text, withOtherKey);
        }

        [Fact]
        public void EncryptorsRefuseEmptyTextAndTripleDesAShortPassword()
        {
            // Empty text yields null rather than an exception.
            Assert.Null(EncryptorFactory.CreateEncryptor(EncryptionTypes.Xor).Encrypt("", Password));
            Assert.Null(EncryptorFactory.CreateEncryptor(EncryptionTypes.Rijndael128).Encrypt("", Password));
            // TripleDES rejects the 5-character password by returning null, while the 18-character
            // one works.
            Assert.Null(EncryptorFactory.CreateEncryptor(EncryptionTypes.TripleDES).Encrypt(Text, "short"));
            // 99 is not a defined EncryptionTypes value, so the factory throws.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => EncryptorFactory.CreateEncryptor((EncryptionTypes)99));
        }

        [Fact]
        public void CryptographyDecryptsWhatItEncrypted()
        {
            // Unlike the factory encryptors, this accepts a three-character key.
            var secret = Cryptography.EncryptString(Text, "key");
            Assert.NotEqual(Text, secret);
            Assert.Equal(Text, Cryptography.DecryptString(secret, "key"));
            // The MD5 result is 32 lowercase hex digits.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Cryptography.GetHashMD5("abc"));
        }

        [Fact]
        public void Md5AndMurmurHashesAgreeAcrossTheirVariants()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Hash.GetMD5Hash("abc"));
            // The string extension gives the same digest as MD5Hash, here on non-ASCII text.
            Assert.Equal(MD5Hash.GetMD5Hash("città"), "città".GetMD5HashCode());

            // Lengths 1 to 9 take the 4-byte loop and every tail (0 to 3 bytes left)
            var data = Encoding.UTF8.GetBytes("murmur2-h");
            // Every prefix of the nine bytes is hashed, so each length is tried.
            for (int len = 1; len <= data.Length; len++)
            {
                var part = data.Take(len).ToArray();
                var simple = new MurmurHash2Simple().Hash(part);
                Assert.Equal(simple, new MurmurHash2InlineBitConverter().Hash(part));
                Assert.Equal(simple, new MurmurHash2UInt32Hack().Hash(part));
                // Passing seed 1 must change the hash, so the default seed is not 1.
                Assert.NotEqual(simple, new MurmurHash2Simple().Hash(part, 1));
            }
            Assert.Equal(0u, new MurmurHash2Simple().Hash(new byte[0]));
            // An int hashes the same as the UTF-8 bytes of its decimal text. A long of equal value
            // hashes the same as the int.
            Assert.Equal(new MurmurHash2UInt32Hack().Hash(Encoding.UTF8.GetBytes("42")), 42.GetMurmur2HashCode());
            Assert.Equal(42.GetMurmur2HashCode(), 42L.GetMurmur2HashCode());
        }
    }
}
