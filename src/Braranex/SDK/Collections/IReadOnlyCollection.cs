/*
 * Enumerable with a Count; T is covariant, so a collection of a derived type fits a base type.
 */
namespace Braranex.SDK.Collections
{
    using System.Collections.Generic;

    public interface IReadOnlyCollection<out T> : IEnumerable<T>
    {
        #region Properties

        // Properties
        int Count { get; }

        #endregion Properties

    }
}
