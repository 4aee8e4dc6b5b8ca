/*
 * Queue contract that is also enumerable and an ICollection; Enqueue adds, while TryDequeue and
 * TryPeek return a success flag and pass the item out.
 */
namespace Braranex.SDK.Collections.Concurrent
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IConcurrentQueue<T> : IEnumerable<T>, IEnumerable, ICollection
    {
        #region Method

        // Methods
        void Enqueue(T item);
        bool TryDequeue(out T result);
        bool TryPeek(out T result);

        #endregion Methods

    }
}
