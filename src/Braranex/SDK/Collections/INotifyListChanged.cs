/*
 * Declares a ListChanged event whose handler receives ListChangedEventArgs typed by element T.
 */
namespace Braranex.SDK.Collections
{
    using System.Runtime.CompilerServices;

    public interface INotifyListChanged<T>
    {
        #region Event

        // Events
        event ListChangedEventHandler<T> ListChanged;

        #endregion Event

    }
}
