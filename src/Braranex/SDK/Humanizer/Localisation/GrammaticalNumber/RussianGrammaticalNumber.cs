/*
 * Internal grammatical number forms Singular, Paucal and Plural, with Singular as zero.
 */
namespace Braranex.SDK.Humanizer.Localisation.GrammaticalNumber
{
    internal enum RussianGrammaticalNumber
    {
        Singular,
        Paucal,
        Plural
    }
}
