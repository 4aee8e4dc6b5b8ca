/*
 * Declares a SortingRequest event carrying SortingRequestEventArgs through the standard
 * EventHandler delegate.
 */
namespace Braranex.SDK.Collections
{
    using System;
    using System.Runtime.CompilerServices;

    public interface ISortingNotify
    {
        #region Event

        // Events
        event EventHandler<SortingRequestEventArgs> SortingRequest;

        #endregion Event

    }
}
