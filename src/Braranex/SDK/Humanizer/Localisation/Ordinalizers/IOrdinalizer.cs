/*
 * Builds an ordinal from both the number and its string form, optionally in a given grammatical
 * gender.
 */
namespace Braranex.SDK.Humanizer.Localisation.Ordinalizers
{
    using System;

    public interface IOrdinalizer
    {
        #region Method

        // Methods
        string Convert(int number, string numberString);
        string Convert(int number, string numberString, GrammaticalGender gender);

        #endregion Methods

    }
}
