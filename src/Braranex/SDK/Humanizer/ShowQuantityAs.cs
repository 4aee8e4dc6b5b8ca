/*
 * How a quantity is shown: not at all, as digits, or as words.
 */
namespace Braranex.SDK.Humanizer
{
    public enum ShowQuantityAs
    {
        None,
        Numeric,
        Words
    }
}
