/*
 * Serializable encryption choices by number, from None at 0 through Xor and TripleDES to three
 * Rijndael variants.
 */
namespace Braranex.SDK.Security
{
    using System;

    [Serializable]
    public enum EncryptionTypes
    {
        #region Fields

        None = 0,
        Xor = 1,
        TripleDES = 2,
        Rijndael128 = 3,
        Rijndael192 = 4,
        Rijndael256 = 5

        #endregion Fields
    }
}
