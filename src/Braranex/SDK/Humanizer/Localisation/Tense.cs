/*
 * Direction in time, Future or Past; Future is zero and so the default.
 */
namespace Braranex.SDK.Humanizer.Localisation
{
    public enum Tense
    {
        Future,
        Past
    }
}
