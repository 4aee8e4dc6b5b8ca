/*
 * Spells out numbers: cardinal words for a long and ordinal words for an int, each with an
 * overload taking a grammatical gender.
 */
namespace Braranex.SDK.Humanizer.Localisation.NumberToWords
{
    using System;

    public interface INumberToWordsConverter
    {
        #region Method

        // Methods
        string Convert(long number);
        string Convert(long number, GrammaticalGender gender);
        string ConvertToOrdinal(int number);
        string ConvertToOrdinal(int number, GrammaticalGender gender);

        #endregion Methods

    }
}
