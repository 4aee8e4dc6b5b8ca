namespace Braranex.SDK.Security
{
    /// <summary>
    /// Classe base per gli algoritmi di cifratura
    /// </summary>
    public abstract class EncryptionBase
    {
        public abstract string Encrypt(string source, string password);

        public abstract byte[] Encrypt(byte[] s, byte[] initVector, string password);

        public abstract byte[] Decrypt(byte[] s, byte[] initVector, string password);

        public abstract string Decrypt(string source, string password);
    }
}
