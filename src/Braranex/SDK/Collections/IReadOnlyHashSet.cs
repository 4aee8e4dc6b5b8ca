/*
 * Read-only counted set of T whose only added member is the membership test Contains.
 */
namespace Braranex.SDK.Collections
{
    using System.Collections.Generic;

    public interface IReadOnlyHashSet<T> : IReadOnlyCollection<T>, IEnumerable<T>
    {
        #region Method

        // Methods
        bool Contains(T item);

        #endregion Methods

    }
}
