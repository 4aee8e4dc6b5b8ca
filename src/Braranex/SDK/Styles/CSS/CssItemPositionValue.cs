/*
 * Wraps a position enumeration value with the inherited importance flag; the empty constructor
 * leaves Value at the enum's default until it is assigned.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssItemPositionValue : CssBaseValue
    {
        #region Constructors

        public CssItemPositionValue() { }

        public CssItemPositionValue(CssItemPositions value, bool important)
        {
            Value = value;
            Important = important;
        }

        #endregion Constructors

        #region Properties
        public CssItemPositions Value { get; set; }
        #endregion Properties
    }
}
