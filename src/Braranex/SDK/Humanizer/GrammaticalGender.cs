/*
 * Grammatical genders; Masculine is zero and therefore the default value.
 */
namespace Braranex.SDK.Humanizer
{
    public enum GrammaticalGender
    {
        Masculine,
        Feminine,
        Neuter
    }
}
