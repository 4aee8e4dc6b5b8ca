using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Proprietà di background per una tabella
    /// </summary>
    [Serializable]
    public class CssBackground
    {
        /// <summary>
        /// Classe di definizione del colore 
        /// </summary>
        public CssColorValue Color { get; set; }

        /// <summary>
        /// Definizione tipo Immagine di background
        /// </summary>
        public CssImageValue Image { get; set; }

        /// <summary>
        /// Tipologia di background
        /// </summary>
        /// <remarks>GRADIENT,SOLIDO,IMMAGINE</remarks>
        public CssGradientValue Gradient { get; set; }
    }
}
