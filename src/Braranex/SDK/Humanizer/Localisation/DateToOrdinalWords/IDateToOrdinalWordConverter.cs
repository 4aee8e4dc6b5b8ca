/*
 * Converts a DateTime to ordinal words, with an overload that also takes a grammatical case.
 */
namespace Braranex.SDK.Humanizer.Localisation.DateToOrdinalWords
{
    using System;

    public interface IDateToOrdinalWordConverter
    {
        #region Method

        // Methods
        string Convert(DateTime date);
        string Convert(DateTime date, GrammaticalCase grammaticalCase);

        #endregion Methods

    }
}
