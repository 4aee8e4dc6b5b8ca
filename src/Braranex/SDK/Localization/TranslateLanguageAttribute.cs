using System;


namespace Braranex.SDK.Localization
{
    /// <summary>
    /// Classe che consente di associare la traduzione delle risorse ad un membro di classe.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class TranslateLanguageAttribute : Attribute
    {
        private String _translationKey;

        /// <summary>
        /// Restituisce la chiave di traduzione in valore.
        /// </summary>
        public String TranslationKey { get { return this._translationKey; } }

        /// <summary>
        /// Inizializza una nuova istanza di questa classe.
        /// </summary>
        /// <param name="translationKey">Indica la chiave di traduzione da associare al membro.</param>
        public TranslateLanguageAttribute(String translationKey)
        {
            // The key is stored as given, without checks. AllowMultiple lets one property or field
            // carry several keys.
            this._translationKey = translationKey;
        }
    }
}
