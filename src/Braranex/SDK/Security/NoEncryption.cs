namespace Braranex.SDK.Security
{
    public class NoEncryption : EncryptionBase
    {
        /// <summary>
        /// Cifrare un dato
        /// </summary>
        /// <param name="source">Dato da cifrare</param>
        /// <param name="password">Password di cifratura</param>
        /// <returns>Stringa cifrata</returns>
        public override string Encrypt(string source, string password)
        {
            // Non devo fare niente, restituisco la stringa e via.
            return source;
        }

        public override byte[] Encrypt(byte[] s, byte[] initVector, string password)
        {
            // Non devo fare niente, restituisco la stringa e via.
            return s;
        }

        public override byte[] Decrypt(byte[] s, byte[] initVector, string password)
        {
            // Non devo fare niente, restituisco la stringa e via.
            return s;
        }

        public override string Decrypt(string source, string password)
        {
            // Non devo fare niente, restituisco la stringa e via.
            return source;
        }
    }
}
