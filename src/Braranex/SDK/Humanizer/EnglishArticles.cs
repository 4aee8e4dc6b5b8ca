/*
 * The three English articles, A, An and The, as enum values.
 */
namespace Braranex.SDK.Humanizer
{
    public enum EnglishArticles
    {
        A,
        An,
        The
    }
}
