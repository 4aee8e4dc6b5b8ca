/*
 * Encrypts and decrypts strings and byte arrays with RijndaelManaged in CFB mode with 8-bit
 * feedback and zero padding, using a block size and a key size both equal to keyByteLength bytes.
 * The string overloads turn text into UTF-8 bytes, stretch the 16-byte table into an IV of
 * keyByteLength bytes and call the byte overloads. Encryption then Base64-encodes the result, and
 * decryption does these steps in reverse. The key is the ASCII bytes of the password, cut or
 * zero-filled to keyByteLength. A round trip needs the same keyByteLength, IV and password on both
 * sides.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Braranex.SDK.Security
{
    /// <summary>
    /// Classe per la cifratura e la decifratura delle password con l'algoritmo SimMetricAlgoritm Rijndael
    /// </summary>
    /// <remarks>
    /// -------------------------------------------------------------------------------------------------------
    /// Revision
    /// -------------------------------------------------------------------------------------------------------
    ///     21/09/2010
    ///         Allineamneto Codice con le framework version
    ///     20/09/2010
    ///         Inizio stesura unificazione 
    /// -------------------------------------------------------------------------------------------------------
    /// </remarks>
    public class AESEncryption : EncryptionBase
    {
        //Vector di inizializzazione
        static byte[] _initVector = new byte[] { 0x42, 0x19, 0x76, 0xc9, 0x24, 0x4b, 0x63, 0x78, 0x39, 0x9, 0xe5, 0xba, 0x25, 0x4a, 0x45, 0x98 };
        /// <summary>
        /// Key length and block length in bytes, set once by the constructor and read by every
        /// method; EncryptorFactory passes 16, 24 or 32.
        /// </summary>
        int keyByteLength;

        public AESEncryption(int keyByteLength)
        {
            this.keyByteLength = keyByteLength;
        }

        public override string Encrypt(string source, string password)
        {
            // An empty string yields null instead of ciphertext; a null source is not caught here
            // and reaches Encoding.GetBytes, which throws.
            if (source == string.Empty)
                return null;

            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(source);

            byte[] initVector = new byte[keyByteLength];
            // Repeats the 16-byte table cyclically: for keyByteLength 24 the IV is table bytes 0
            // to 15 followed by bytes 0 to 7 again.
            for (int m = 0; m < initVector.Length; m++)
            {
                initVector[m] = _initVector[m % _initVector.Length];
            }

            byte[] encryptedData = Encrypt(strBytes, initVector, password);
            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public override byte[] Encrypt(byte[] s, byte[] initVector, string password)
        {
            // Prepara la chiave di cifratura.
            byte[] key = new byte[keyByteLength];
            // ASCII encoding turns every non-ASCII character into '?', so passwords that differ
            // only in such characters give the same key.
            byte[] userKey = System.Text.Encoding.ASCII.GetBytes(password);

            // Copies at most keyByteLength bytes: a longer password is cut, and a shorter one
            // leaves the rest of key as zeros; e.g. a 10-character password with keyByteLength 16
            // gives 10 password bytes plus 6 zero bytes.
            Buffer.BlockCopy(userKey, 0, key, 0, Math.Min(keyByteLength, userKey.Length));

            // Prepara il vettore di inizializzazione.
            byte[] iv = new byte[keyByteLength];
            // iv.Length equals keyByteLength, so initVector must hold at least keyByteLength bytes
            // or BlockCopy throws.
            Buffer.BlockCopy(initVector, 0, iv, 0, Math.Min(keyByteLength, iv.Length));

            // The block size set below is keyByteLength*8 bits, which is why the IV is
            // keyByteLength bytes long; RijndaelManaged accepts only 128, 192 or 256 bits, so any
            // other constructor value fails here.
            using (var RijndaelMethod = new RijndaelManaged())
            {
                // Setta i vari parametri di cifratura
                RijndaelMethod.BlockSize = keyByteLength * 8;
                RijndaelMethod.Mode = CipherMode.CFB;
                // Mode, feedback size and padding must match the values in Decrypt exactly, or the
                // output will not decrypt back to the original bytes.
                RijndaelMethod.FeedbackSize = 8;
                RijndaelMethod.Padding = PaddingMode.Zeros;

                // Crea l'encryptor e preleva il crytpo string
                ICryptoTransform encryptor = RijndaelMethod.CreateEncryptor(key, iv);

                byte[] buffer = encryptor.TransformFinalBlock(s, 0, s.Length);

                // Ritorna il ciphertext.
                return buffer;
            }
        }

        public override byte[] Decrypt(byte[] s, byte[] initVector, string password)
        {
            using (RijndaelManaged RijndaelMethod = new RijndaelManaged())
            {
                // Prepara la chiave di cifratura.
                byte[] key = new byte[keyByteLength];
                byte[] userKey = System.Text.Encoding.ASCII.GetBytes(password);

                Buffer.BlockCopy(userKey, 0, key, 0, Math.Min(keyByteLength, userKey.Length));

                // Prepara il vettore di inizializzazione.
                byte[] iv = new byte[keyByteLength];
                Buffer.BlockCopy(initVector, 0, iv, 0, Math.Min(keyByteLength, iv.Length));

                // Same cipher settings as Encrypt; these properties and the key and IV derivation
                // must be changed together in both methods.
                RijndaelMethod.BlockSize = keyByteLength * 8;
                RijndaelMethod.Mode = CipherMode.CFB;
                RijndaelMethod.FeedbackSize = 8;
                RijndaelMethod.Padding = PaddingMode.Zeros;

                // Crea il decryptor
                ICryptoTransform decryptor = RijndaelMethod.CreateDecryptor(key, iv);

                byte[] buffer = decryptor.TransformFinalBlock(s, 0, s.Length);

                // Ritorna il testo decifrato.
                return buffer;
            }
        }

        public override string Decrypt(string source, string password)
        {
            if (source == string.Empty)
                return null;

            // Throws FormatException if source is not valid Base64.
            byte[] strBytes = System.Convert.FromBase64String(source);

            // Builds the same IV as Encrypt(string), so strings produced there decrypt here with
            // the same password.
            byte[] initVector = new byte[keyByteLength];
            for (int m = 0; m < initVector.Length; m++)
            {
                initVector[m] = _initVector[m % _initVector.Length];
            }

            byte[] decryptedData = Decrypt(strBytes, initVector, password);
            // Decodes the plaintext as UTF-8, reversing the encoding used in Encrypt(string).
            return System.Text.Encoding.UTF8.GetString(decryptedData);
        }
    }
}
