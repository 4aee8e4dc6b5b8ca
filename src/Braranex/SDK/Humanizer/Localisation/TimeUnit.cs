/*
 * Time units ordered smallest to largest, from Millisecond at zero up to Year.
 */
namespace Braranex.SDK.Humanizer.Localisation
{
    public enum TimeUnit
    {
        Millisecond,
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year
    }
}
