/*
 * Side from which text is cut; Left is zero, though ITruncator defaults to Right.
 */
namespace Braranex.SDK.Humanizer
{
    public enum TruncateFrom
    {
        Left,
        Right
    }
}
