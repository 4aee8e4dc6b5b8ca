/*
 * Delegate for list change handlers, taking the sender and typed ListChangedEventArgs of T.
 */
namespace Braranex.SDK.Collections
{
    using System.Runtime.CompilerServices;

    public delegate void ListChangedEventHandler<T>(object sender, ListChangedEventArgs<T> e);
}
