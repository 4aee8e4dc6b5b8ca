/*
 * Serializable choice of running generation on the server or the client; OnServer is the zero
 * default.
 */
namespace Braranex.SDK.Abal
{
    using System;

    [Serializable]
    public enum ManageGenerationLocations
    {
        #region Fields
        OnServer = 0,
        OnClient = 1
        #endregion Fields
    }
}
