/*
 * Holds the four side sizes of a padding, each null until set, and copies itself through the
 * shared object-cloning helper.
 */
using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssPadding : ICloneable<CssPadding>
    {
        #region Properties
        public CssSizeValue Top { get; set; }
        public CssSizeValue Left { get; set; }
        public CssSizeValue Right { get; set; }
        public CssSizeValue Bottom { get; set; }
        #endregion Properties

        #region ICloneable Methods
        public CssPadding Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        /// <summary>
        /// Explicit non-generic clone, so callers holding only ICloneable receive the typed copy as
        /// an object.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion ICloneable Methods
    }
}
