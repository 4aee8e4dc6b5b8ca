/*
 * Serializable two-way choice, Send or Publish; Send is zero and so the default.
 */
namespace Braranex.SDK.Abal
{
    using System;

    [Serializable]
    public enum ManageDocumentOptions
    {
        #region Fields

        Send = 0,
        Publish = 1

        #endregion Fields
    }
}
