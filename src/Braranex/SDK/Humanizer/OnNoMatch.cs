/*
 * What to do when nothing matches: throw an exception, the zero default, or return null.
 */
namespace Braranex.SDK.Humanizer
{
    public enum OnNoMatch
    {
        ThrowsException,
        ReturnsNull
    }
}
