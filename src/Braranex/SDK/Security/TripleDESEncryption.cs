/*
 * Encrypts and decrypts with TripleDESCryptoServiceProvider in CFB mode with PKCS7 padding. The
 * string overloads return null for empty text or passwords under 16 characters. Otherwise they
 * convert through UTF-8 and Base64 and pass the whole 16-byte table as the IV source. The byte
 * overloads build a 24-byte key from the password's ASCII bytes and use the first 8 IV bytes, the
 * TripleDES block size.
 */
using System;
using System.Security.Cryptography;

namespace Braranex.SDK.Security
{
    /// <summary>
    /// Classe per la cifratura e la decifratura con l'algoritmo TripleDES
    /// </summary>
    public class TripleDESEncryption : EncryptionBase
    {
        static byte[] _initVector = new byte[] { 0x42, 0x19, 0x76, 0xc9, 0x24, 0x4b, 0x63, 0x78, 0x39, 0x9, 0xe5, 0xba, 0x25, 0x4a, 0x45, 0x98 };

        public override string Encrypt(string source, string password)
        {
            // Passwords of 16 to 23 ASCII characters leave trailing zero key bytes, and longer
            // ones are cut at 24; a null password throws here on .Length.
            if (source == string.Empty || password.Length < 16)
                return null;

            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(source);

            byte[] encryptedData = Encrypt(strBytes, _initVector, password);
            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public override byte[] Encrypt(byte[] s, byte[] initVector, string password)
        {
            // Prepara la chiave di cifratura.
            byte[] key = new byte[24];
            byte[] userKey = System.Text.Encoding.ASCII.GetBytes(password);

            // Copies up to 24 bytes; e.g. a 20-character password fills 20 key bytes and leaves 4
            // zeros.
            Buffer.BlockCopy(userKey, 0, key, 0, Math.Min(24, userKey.Length));

            // Prepara il vettore di inizializzazione.
            byte[] iv = new byte[8];
            // Math.Min(8, iv.Length) is always 8, so initVector must hold at least 8 bytes.
            Buffer.BlockCopy(initVector, 0, iv, 0, Math.Min(8, iv.Length));

            using (TripleDES tripleDesMethod = new TripleDESCryptoServiceProvider())
            {
                tripleDesMethod.Mode = CipherMode.CFB;
                tripleDesMethod.Padding = PaddingMode.PKCS7;

                // Encrypt and Decrypt must keep the same mode, padding, key derivation and IV
                // derivation for ciphertext to round-trip.
                return tripleDesMethod.CreateEncryptor(key, iv).TransformFinalBlock(s, 0, s.Length);
            }
        }

        public override byte[] Decrypt(byte[] s, byte[] initVector, string password)
        {
            // Prepara la chiave di cifratura.
            byte[] key = new byte[24];
            byte[] userKey = System.Text.Encoding.ASCII.GetBytes(password);

            Buffer.BlockCopy(userKey, 0, key, 0, Math.Min(24, userKey.Length));

            // Prepara il vettore di inizializzazione.
            byte[] iv = new byte[8];
            Buffer.BlockCopy(initVector, 0, iv, 0, Math.Min(8, iv.Length));

            using (TripleDES tripleDesMethod = new TripleDESCryptoServiceProvider())
            {
                tripleDesMethod.Mode = CipherMode.CFB;
                tripleDesMethod.Padding = PaddingMode.PKCS7;

                return tripleDesMethod.CreateDecryptor(key, iv).TransformFinalBlock(s, 0, s.Length);
            }
        }

        public override string Decrypt(string source, string password)
        {
            if (source == string.Empty || password.Length < 16)
                return null;

            // Invalid Base64 throws FormatException before any decryption is attempted.
            byte[] strBytes = System.Convert.FromBase64String(source);

            byte[] decryptedData = Decrypt(strBytes, _initVector, password);
            return System.Text.Encoding.UTF8.GetString(decryptedData);
        }
    }
}
