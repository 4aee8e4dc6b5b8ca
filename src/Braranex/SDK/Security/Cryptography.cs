using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Braranex.SDK.Security.Hashing;

namespace Braranex.SDK.Security
{
    /// <summary>
    /// Classe per effettuare funzioni di cifratura
    /// </summary>
    public class Cryptography
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Metodo per serializzare l'oggetto e ricavare l'MD5
        /// </summary>
        /// <param name="objectToSerialize"></param>
        /// <returns></returns>
        private static byte[] ObjectToByteArray(Object objectToSerialize)
        {
            MemoryStream fs = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                lock (locker)
                {
                    formatter.Serialize(fs, objectToSerialize);
                }
                return fs.ToArray();
            }
            catch (SerializationException serEx)
            {
                throw new Exception("Error occurred during serialization. Message: " + serEx.Message);
            }
            finally
            {
                fs.Close();
            }
        }

        #region Hash

        /// <summary>
        /// Creates an MD5 hash from the input string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>System.String.</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        [System.Obsolete("Usare Estensione stringa GetMD5HashCode")]
        public static string GetHashMD5(string input)
        {
            var bts = System.Text.Encoding.GetEncoding("utf-8").GetBytes(input);
            return GetHashMD5(bts);
        }

        /// <summary>
        /// Returns the md5 hash of an object as string.
        /// Be shure that the type has the attribute [Serializable].
        /// </summary>
        /// <typeparam name="T">The Type of the given object</typeparam>
        /// <param name="input">The object to build the md5 hash</param>
        /// <returns>MD5 hash as string</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        [System.Obsolete("Usare Estensione stringa GetMD5HashCode")]
        public static string GetHashMD5<T>(T input) where T : class
        {
            return GetHashMD5(ObjectToByteArray(input));
        }

        /// <summary>
        /// Calcola Md5 da byte array
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        [System.Obsolete("Usare Estensione stringa GetMD5HashCode")]
        public static string GetHashMD5(byte[] input)
        {
            MD5 md5Hasher = MD5.Create();


            byte[] data = md5Hasher.ComputeHash(input);

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i <= data.Length - 1; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        #endregion

        #region Encryption

        /// <summary>
        /// Encrypts the string.
        /// </summary>
        /// <param name="source">The string to encrypt.</param>
        /// <param name="encryptionKey">A key.</param>
        /// <returns>An encrypted version of the string.</returns>
        /// <remarks></remarks>
#pragma warning disable 612,618
        [Obsolete("Usare Braranex.SDK.EncryptorFactory.CreateEncryptor")]
#pragma warning restore 612,618
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public static string EncryptString(string source, string encryptionKey)
        {
            var iv = new byte[] { 0x42, 0x19, 0x76, 0xc9, 0x24, 0x4b, 0x63, 0x78, 0x39, 0x9, 0xe5, 0xba, 0x25, 0x4a, 0x45, 0x98 };
            byte[] key = System.Text.Encoding.UTF8.GetBytes(encryptionKey.ToCharArray());

            byte[] byteText = System.Text.Encoding.UTF8.GetBytes(source.ToCharArray());

            System.IO.MemoryStream msEncrypt = null;
            RijndaelManaged rijndaelMethod = null;
            CryptoStream encStream = null;

            try
            {
                MD5 md5 = MD5.Create();


                byte[] keyBytes = md5.ComputeHash(key);


                byte[] encrypted = null;

                if (source == string.Empty)
                    return null;

                msEncrypt = new System.IO.MemoryStream();
                rijndaelMethod = new RijndaelManaged();

                encStream = new System.Security.Cryptography.CryptoStream(msEncrypt, rijndaelMethod.CreateEncryptor(keyBytes, iv), System.Security.Cryptography.CryptoStreamMode.Write);
                encStream.Write(byteText, 0, byteText.Length);
                encStream.FlushFinalBlock();

                encrypted = msEncrypt.ToArray();

                msEncrypt.Close();
                encStream.Close();

                //return byte array as base64 string
                return (System.Convert.ToBase64String(encrypted));
            }
            finally
            {
                if (msEncrypt != null)
                {
                    msEncrypt.Dispose();
                }

                if (encStream != null)
                {
                    encStream.Dispose();
                }

                rijndaelMethod = null;
            }
        }
        /// <summary>
        /// Decrypts the string.
        /// </summary>
        /// <param name="source">The string to decrypt.</param>
        /// <param name="decryptionKey">The decryption key.</param>
        /// <remarks>The key must be the same that was used to encrypt it.</remarks>
        /// <returns>An decrypted version of the string.</returns>
#pragma warning disable 612,618
        [Obsolete("Usare Braranex.SDK.EncryptorFactory.CreateEncryptor")]
#pragma warning restore 612,618
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public static string DecryptString(string source, string decryptionKey)
        {
            var iv = new byte[] { 0x42, 0x19, 0x76, 0xc9, 0x24, 0x4b, 0x63, 0x78, 0x39, 0x9, 0xe5, 0xba, 0x25, 0x4a, 0x45, 0x98 };
            byte[] key = System.Text.Encoding.UTF8.GetBytes(decryptionKey.ToCharArray());

            byte[] byteText = System.Convert.FromBase64String(source);
            byte[] output = new byte[byteText.Length];
            int count = 0;

            System.IO.MemoryStream msDecrypt = null;
            RijndaelManaged rijndaelMethod = null;
            CryptoStream decStream = null;

            try
            {
                MD5 md5 = MD5.Create();


                byte[] keyBytes = md5.ComputeHash(key);

                if (source == string.Empty)
                    return null;

                rijndaelMethod = new RijndaelManaged();

                msDecrypt = new System.IO.MemoryStream(byteText);
                decStream = new System.Security.Cryptography.CryptoStream(msDecrypt, rijndaelMethod.CreateDecryptor(keyBytes, iv), System.Security.Cryptography.CryptoStreamMode.Read);

                decStream.Read(output, 0, output.Length);

                msDecrypt.Close();
                decStream.Close();

                // The text was encrypted as UTF-8; the buffer's unused zero bytes are dropped
                return System.Text.Encoding.UTF8.GetString(output).Replace("\0", string.Empty);
            }
            finally
            {
                if (msDecrypt != null)
                {
                    msDecrypt.Dispose();
                }

                if (decStream != null)
                {
                    decStream.Dispose();
                }

                rijndaelMethod = null;
            }
        }

        #endregion
    }
}
