using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresenta un valore di tipo float nel file di stile
    /// </summary>
    [Serializable]
    public class CssFloatValue : CssBaseValue
    {
        /// <summary>
        /// Costruttore base della classe
        /// </summary>
        public CssFloatValue()
        {
        }

        /// <summary>
        /// Costruttore specifico della classe
        /// </summary>
        /// <param name="value">Valore della proprietà</param>
        /// <param name="important">Attiva o meno la modalità di settaggio IMPORTANT</param>
        public CssFloatValue(float value, bool important)
        {
            // The parameterless constructor leaves Value at 0 and Important false.
            Value = value;
            Important = important;
        }

        /// <summary>
        /// Valore della proprietà di tipo float
        /// </summary>
        public float Value { get; set; }
    }
}
