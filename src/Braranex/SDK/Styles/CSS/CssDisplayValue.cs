using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe di gestione del DISPLAY per una tabella
    /// </summary>
    [Serializable]
    public class CssDisplayValue : CssBaseValue
    {
        /// <summary>
        /// Costruttore della classe base
        /// </summary>
        public CssDisplayValue()
        {
        }

        /// <summary>
        /// Costruttore della classe specifico
        /// </summary>
        /// <param name="value">Valore di display</param>
        /// <param name="important">Attivo o meno come IMPORTANT</param>
        public CssDisplayValue(DisplayTypes value, bool important)
        {
            // The parameterless constructor leaves Value at the enum's zero value and Important
            // false.
            Value = value;
            Important = important;
        }

        /// <summary>
        /// Valore di display
        /// </summary>
        public DisplayTypes Value { get; set; }
    }
}
