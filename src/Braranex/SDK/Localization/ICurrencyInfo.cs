/*
 * Read-only currency details: its code, a descriptive text and its symbol.
 */
namespace Braranex.SDK.Localization
{
    public interface ICurrencyInfo
    {
        #region Properties

        string CurrencyCode { get; }
        string CurrencyDescription { get; }
        string CurrencySymbol { get; }
        #endregion Properties

    }
}
