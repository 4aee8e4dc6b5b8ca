/*
 * Grammatical cases, with Nominative first and so the zero default.
 */
namespace Braranex.SDK.Humanizer
{
    public enum GrammaticalCase
    {
        Nominative,
        Genitive,
        Dative,
        Accusative,
        Instrumental,
        Prepositional
    }
}
