using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe di gestione del valore del Wheight in riferimento alla font CSS
    /// </summary>
    [Serializable]
    public class CssFontWheightValue : CssBaseValue
    {
        /// <summary>
        /// Costruttore base di riferimento
        /// </summary>
        public CssFontWheightValue()
        {
        }

        /// <summary>
        /// Costruttore specifico del wheight della font
        /// </summary>
        /// <param name="value">Valore del wheight della font</param>
        /// <param name="important">Definisce il settagfgio come prioritario (IMPORTANT)</param>
        public CssFontWheightValue(FontWheight value, bool important)
        {
            // The parameterless constructor leaves Value at the enum's zero value and Important
            // false.
            Value = value;
            Important = important;
        }

        /// <summary>
        /// valore dlele wheight della font
        /// </summary>
        public FontWheight Value { get; set; }
    }
}
