using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Classe dedicata alla gestione del Border
    /// </summary>
    [Serializable]
    public class CssBorderStyleValue : CssBaseValue, ICloneable<CssBorderStyleValue>
    {
        /// <summary>
        /// Costruttore base del border
        /// </summary>
        public CssBorderStyleValue()
        {
        }

        /// <summary>
        /// Costruttore che attiva il bordo in modo specifico
        /// </summary>
        /// <param name="value">Valore del bordo</param>
        /// <param name="important">Imposta la proprietà come settabile in modo prioritario (IMPORTANT)</param>
        public CssBorderStyleValue(BorderStyles value, bool important)
        {
            // The parameterless constructor leaves Value at the enum's zero value and Important
            // false.
            Value = value;
            Important = important;
        }

        /// <summary>
        /// Definizione dello stile della riga
        /// </summary>
        public BorderStyles Value { get; set; }

        #region Implementazione ICloneable

        /// <summary>
        /// Clona lo stile
        /// </summary>
        public CssBorderStyleValue Clone()
        {
            // The copy is made by ObjectsUtils.CloneObject, like the other style values.
            return ObjectsUtils.CloneObject(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
