/*
 * Carries a single line height as a size value, null until assigned.
 */
using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssLine
    {
        #region Properties
        public CssSizeValue Height { get; set; }
        #endregion Properties
    }
}
