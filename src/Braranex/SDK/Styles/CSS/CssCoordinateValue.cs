using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresenta i valori delle concordinate per esempio LEFT,RIGHT etc
    /// </summary>
    [Serializable]
    public class CssCoordinateValue : CssBaseValue
    {
        /// <summary>
        /// Tipologia di valori associati ad una concordinata
        /// </summary>
        public CoordinateValueTypes ValueType { get; set; }

        /// <summary>
        /// Valore numerico di una concordinata
        /// </summary>
        public float Value { get; set; }
    }
}
