/*
 * Masks data by XORing each byte twice: first with a 128-byte IV made by repeating a 16-byte
 * table, then, when a password is given, with the password's UTF-8 bytes repeated. Because XOR
 * undoes itself, Decrypt runs the same two passes as Encrypt. The string overloads wrap those
 * passes in UTF-8 and Base64 conversion. The byte overloads change the array they receive in place
 * and return that same array.
 */
using System;
using System.Text;

namespace Braranex.SDK.Security
{
    /// <summary>
    /// Classe per la cifratura e la decifratura delle password con l'algoritmo XOR
    /// </summary>
    /// <remarks>
    /// -------------------------------------------------------------------------------------------------------
    /// Revision
    /// -------------------------------------------------------------------------------------------------------
    ///     20/09/2010
    ///         Inizio stesura unificazione
    /// -------------------------------------------------------------------------------------------------------
    /// </remarks>
    public class XorEncryption : EncryptionBase
    {        
        /// <summary>
        /// La dimensione del byte vector utilizzato
        /// per inizializzare l'algoritmo 
        /// </summary>
        const int INITIALISATION_VECTOR_SIZE = 128;
        /// <summary>
        /// Source table that Encrypt(string) and Decrypt(string) repeat to fill the
        /// INITIALISATION_VECTOR_SIZE-byte IV.
        /// </summary>
        static byte[] _initVector = new byte[] { 0x42, 0x19, 0x76, 0xc9, 0x24, 0x4b, 0x63, 0x78, 0x39, 0x9, 0xe5, 0xba, 0x25, 0x4a, 0x45, 0x98 };

        /// <summary>
        /// Cifrare un dato
        /// </summary>
        /// <param name="source">Dato da cifrare</param>
        /// <param name="password">Password di cifratura</param>
        /// <returns>Stringa cifrata</returns>
        public override string Encrypt(string source, string password)
        {
            // Empty text returns null; a null source throws in Encoding.GetBytes.
            if (source == string.Empty)
                return null;

            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(source);

            // 128 bytes, which is 8 copies of the 16-byte table.
            byte[] initVector = new byte[INITIALISATION_VECTOR_SIZE];
            for (int m = 0; m < initVector.Length; m++)
            {
                initVector[m] = _initVector[m % _initVector.Length];
            }

            byte[] encryptedData = Encrypt(strBytes, initVector, password);
            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public override byte[] Encrypt(byte[] s, byte[] initVector, string password)
        {
            int data_index = 0;
            int iv_index = 0;

            //S contiene il testo da cifrare
            while (data_index < s.Length)
            {
                // The index wraps at INITIALISATION_VECTOR_SIZE rather than initVector.Length, so
                // initVector must hold at least the smaller of s.Length and 128 bytes, or indexing
                // throws.
                if (iv_index >= INITIALISATION_VECTOR_SIZE)
                    iv_index = 0;

                // Writes back into s, so the caller's array holds the masked bytes after the call.
                s[data_index] = (byte)(s[data_index] ^ initVector[iv_index]);

                data_index++;
                iv_index++;
            }

            // A null or empty password skips the second pass, leaving only the IV mask.
            if (!string.IsNullOrEmpty(password))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(password);

                int pwd_index = 0;
                int pwd_byte_index = 0;

                //Cifrare la stringa S con la password SECRET se non nulla
                while (pwd_index < s.Length)
                {
                    // Password bytes repeat: with a 5-byte password, data index 130 uses password
                    // byte 0, and in the first pass it used IV byte 2.
                    if (pwd_byte_index >= bytes.Length)
                        pwd_byte_index = 0;

                    s[pwd_index] = (byte)(s[pwd_index] ^ bytes[pwd_byte_index]);

                    pwd_index++;
                    pwd_byte_index++;
                }
            }

            // Ritorna il ciphertext.
            return s;
        }

        /// <summary>
        /// Identical to Encrypt, because applying the same two XOR masks again restores the
        /// original bytes; the order of the passes makes no difference to the result.
        /// </summary>
        public override byte[] Decrypt(byte[] s, byte[] initVector, string password)
        {
            int data_index = 0;
            int iv_index = 0;

            //S contiene il testo da decifrare
            while (data_index < s.Length)
            {
                if (iv_index >= INITIALISATION_VECTOR_SIZE)
                    iv_index = 0;

                s[data_index] = (byte)(s[data_index] ^ initVector[iv_index]);

                data_index++;
                iv_index++;
            }

            if (!string.IsNullOrEmpty(password))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(password);

                int pwd_index = 0;
                int pwd_byte_index = 0;

                //Decifrare la stringa S con la password SECRET se non nulla
                while (pwd_index < s.Length)
                {
                    if (pwd_byte_index >= bytes.Length)
                        pwd_byte_index = 0;

                    s[pwd_index] = (byte)(s[pwd_index] ^ bytes[pwd_byte_index]);

                    pwd_index++;
                    pwd_byte_index++;
                }
            }

            // Ritorna il testo decifrato.
            return s;
        }

        public override string Decrypt(string source, string password)
        {
            if (source == string.Empty)
                return null;

            // Throws FormatException if source is not valid Base64.
            byte[] strBytes = System.Convert.FromBase64String(source);

            byte[] initVector = new byte[INITIALISATION_VECTOR_SIZE];
            for (int m = 0; m < initVector.Length; m++)
            {
                initVector[m] = _initVector[m % _initVector.Length];
            }

            byte[] decryptedData = Decrypt(strBytes, initVector, password);
            // Decodes as UTF-8 to match Encrypt(string); the IV and password must be the ones used
            // at encryption.
            return System.Text.Encoding.UTF8.GetString(decryptedData);
        }
    }
}
