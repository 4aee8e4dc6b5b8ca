/*
 * Turns a sequence into one humanized string. Overloads combine an optional per-item formatter,
 * returning either string or object, with an optional separator; T is chosen per call, so one
 * formatter serves any element type.
 */
namespace Braranex.SDK.Humanizer.Localisation.CollectionFormatters
{
    using System;
    using System.Collections.Generic;

    public interface ICollectionFormatter
    {
        #region Method

        string Humanize<T>(IEnumerable<T> collection);
        string Humanize<T>(IEnumerable<T> collection, Func<T, string> objectFormatter);
        string Humanize<T>(IEnumerable<T> collection, Func<T, object> objectFormatter);
        string Humanize<T>(IEnumerable<T> collection, string separator);
        string Humanize<T>(IEnumerable<T> collection, Func<T, string> objectFormatter, string separator);
        string Humanize<T>(IEnumerable<T> collection, Func<T, object> objectFormatter, string separator);

        #endregion Methods

    }
}
