using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Descrizione del bordo di una tabella per per direzione (top,left,right,bottom)
    /// </summary>
    [Serializable]
    public class CssBorderSection
    {
        /// <summary>
        /// Sitle del bordo solid, dotted ... 
        /// </summary>
        public CssBorderStyleValue Style { get; set; }

        /// <summary>
        /// Colore del bordo per la direzione
        /// </summary>
        public CssColorValue Color { get; set; }

        /// <summary>
        /// Larghezza del bordo 
        /// </summary>
        public CssSizeValue Width { get; set; }
    }
}
