/*
 * Serializable kinds of list change: Add, Remove, Replace or Reset, with Add as zero.
 */
namespace Braranex.SDK.Collections
{
    using System;

    [Serializable]
    public enum ListChangedAction
    {
        #region Fields

        Add = 0,
        Remove = 1,
        Replace = 2,
        Reset = 3

        #endregion Fields
    }
}
