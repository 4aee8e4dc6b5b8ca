/*
 * Holds an image style value: a URL, a relative flag and the inherited importance flag, all set by
 * the one constructor.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssImageValue : CssBaseValue
    {
        #region Fields
        private bool _isRelative;
        public string Url { get; set; }
        #endregion Fields

        #region Property
        /// <summary>
        /// No setter, so this flag stays as constructed even if Url is later changed.
        /// </summary>
        public bool IsRelative{
            get { return _isRelative; }
        }
        #endregion Property

        #region Constructor
        public CssImageValue(string url, bool isRelative, bool important)
        {
            Url = url;
            _isRelative = isRelative;
            Important = important;
        }
        #endregion Constructor
    }
}
