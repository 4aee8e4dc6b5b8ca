/*
 * Read-only language code paired with its description.
 */
namespace Braranex.SDK.Localization
{
    public interface ILanguageInfo
    {
        #region Properties

        string LanguageCode { get; }
        string LanguageDescription { get; }
        #endregion Properties

    }
}
