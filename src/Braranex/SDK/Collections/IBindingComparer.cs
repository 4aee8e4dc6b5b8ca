/*
 * Comparer usable as both generic and non-generic IComparer, exposing a list of
 * PropertyCompareInfo entries as Properties.
 */
namespace Braranex.SDK.Collections
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IBindingComparer<T> : IComparer<T>, IComparer
    {
        #region Properties

        // Properties
        IList<PropertyCompareInfo> Properties { get; }

        #endregion Properties

    }
}
