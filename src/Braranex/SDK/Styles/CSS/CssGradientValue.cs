using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresenta il Gradiente di sfondo 
    /// </summary>
    [Serializable]
    public class CssGradientValue : CssBaseValue, ICloneable<CssGradientValue>
    {
       //Tipo di gradiente
        public GradientsTypes GradientType { get; set; }

        //Direzione del gradiente
        public GradientOrientations Orientation { get; set; }

        //Colore di partenza
        public CssGradientColorValue StartColor { get; set; }

        //Colore di arrivo
        public CssGradientColorValue EndColor { get; set; }

        #region Implementazione ICloneable

        /// <summary>
        /// Clona la proprietà
        /// </summary>
        public CssGradientValue Clone()
        {
            // GradientType and Orientation start at their enum zero value, and StartColor and
            // EndColor stay null until set.
            return ObjectsUtils.CloneObject(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
