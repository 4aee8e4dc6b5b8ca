/*
 * Defines an enum of two languages with fixed numeric values.
 */
namespace ExpoExcel.Export
{
    public enum OpenOfficeSupportedLanguages
    {
        /// <summary>
        /// Values start at 1, so a default zero matches no member.
        /// </summary>
        EnglishLanguage = 1,        
        ItalianLanguage = 2 
    }
}
