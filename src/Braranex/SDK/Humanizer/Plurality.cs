/*
 * Whether a word is singular, plural, or could be either.
 */
namespace Braranex.SDK.Humanizer
{
    public enum Plurality
    {
        Singular,
        Plural,
        CouldBeEither
    }
}
