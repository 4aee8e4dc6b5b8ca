/*
 * Read-only key/value lookup over a counted sequence of pairs: an indexer, key and value
 * sequences, ContainsKey, and TryGetValue, which returns a bool and passes the value out.
 */
namespace Braranex.SDK.Collections
{
    using System.Collections.Generic;

    public interface IReadOnlyDictionary<TKey, TValue> : IReadOnlyCollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>
    {
        #region Properties

        // Properties
        TValue this[TKey key] { get; }
        IEnumerable<TKey> Keys { get; }
        IEnumerable<TValue> Values { get; }

        #endregion Properties

        #region Method

        // Methods
        bool ContainsKey(TKey key);
        bool TryGetValue(TKey key, out TValue value);

        #endregion Methods

    }
}
