/*
 * Translates a key for a language code with string parameters; Load takes language names, and
 * Languages exposes ILanguageInfo entries.
 */
namespace Braranex.SDK.Localization
{
    public interface ITranslator
    {
        #region Properties

        ILanguageInfo[] Languages { get; }

        #endregion Properties

        #region Method

        string Translate(string key, string languageCode, params string[] @params);
        void Load(params string[] languages);

        #endregion Methods

    }
}
