using System;
using System.Collections.Generic;

namespace Braranex.SDK
{
    /// <summary>
    /// estende il tipo IEnumerable
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// esegue qualcosa per ciascuno degli elementi di un enumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="action"></param>
        /// <remarks></remarks>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // A null source does nothing. A null action still throws as soon as there is at least
            // one item.
            if (source == null) return;
            foreach (var item in source)
                action(item);
        }
    }
}
