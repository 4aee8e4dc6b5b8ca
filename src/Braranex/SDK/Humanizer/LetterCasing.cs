/*
 * Casing styles: title, all caps, lower case or sentence; Title is the zero default.
 */
namespace Braranex.SDK.Humanizer
{
    public enum LetterCasing
    {
        Title,
        AllCaps,
        LowerCase,
        Sentence
    }
}
