using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe dedicata alla Clonazione dello stile della font di un documento.
    /// </summary>
    [Serializable]
    public class CssFontStyleValue : CssBaseValue
    {
        /// <summary>
        /// Costruttore della classe base
        /// </summary>
        public CssFontStyleValue()
        {
        }

        /// <summary>
        /// Costrutture della classe specifico
        /// </summary>
        /// <param name="value">Valore dello stile della font</param>
        /// <param name="important">Attivo o meno l'imposizione come IMPORTANT</param>
        public CssFontStyleValue(FontStyles value, bool important)
        {
            // The parameterless constructor leaves Value at the enum's zero value and Important
            // false.
            Value = value;
            Important = important;
        }

        /// <summary>
        /// Valore dello stile della font
        /// </summary>
        public FontStyles Value { get; set; }
    }
}
