/*
 * Maps an EncryptionTypes value to a new EncryptionBase instance on each call. The three Rijndael
 * values differ only in the byte length given to AESEncryption, which sets both its key size and
 * its block size. Any value not listed throws ArgumentOutOfRangeException naming encryptionType.
 */
using System;

namespace Braranex.SDK.Security
{
    public class EncryptorFactory
    {
        public static EncryptionBase CreateEncryptor(EncryptionTypes encryptionType)
        {
            switch (encryptionType)
            {
                case EncryptionTypes.Xor:
                    return new XorEncryption();
                case EncryptionTypes.TripleDES:
                    return new TripleDESEncryption();
                case EncryptionTypes.None:
                    return new NoEncryption();
                case EncryptionTypes.Rijndael128:
                    return new AESEncryption(16);
                case EncryptionTypes.Rijndael192:
                    return new AESEncryption(24);
                case EncryptionTypes.Rijndael256:
                    return new AESEncryption(32);
                default:
                    throw new ArgumentOutOfRangeException("encryptionType");
            }
        }
    }
}
