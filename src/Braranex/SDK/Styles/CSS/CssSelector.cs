/*
 * Models one parsed CSS rule: a selector kind and name plus the style values it sets. Grouped
 * components such as background, border, font, padding and margin are created up front and exposed
 * without setters, so callers fill them in place, while single values like Color, Width or
 * Position stay null until assigned. Raw declarations are kept as text in two name-to-value maps.
 * CssInsideSelector adds parent and child selector details that only code in the same assembly can
 * fill in.
 */
using System;
using System.Collections.Generic;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssSelector : ICloneable<CssSelector>
    {
        private SelectorTypes _SelectorType;
        /// <summary>
        /// Created eagerly so the matching accessors below return a usable object without any setup
        /// by the caller.
        /// </summary>
        private CssBackground _background = new CssBackground();
        private CssBorder _border = new CssBorder();
        private CssText _text = new CssText();
        private CssFont _font = new CssFont();
        private CssPadding _padding = new CssPadding();
        private CssMargin _margin = new CssMargin();
        private CssVertical _vertical = new CssVertical();
        private string _SelectorName;
        private Dictionary<string,string> _unmanagedProperties;
        private Dictionary<string, string> _managedProperties;

        #region Constructor
        public CssSelector(SelectorTypes selectorType,string name)
        {
            _SelectorType = selectorType;
            _SelectorName = name;
            // Both property maps ignore case on keys, so "Color" and "color" address the same
            // entry and a second Add of either throws.
            _unmanagedProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _managedProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        #endregion Constructor

        #region Properties
        public SelectorTypes SelectorType
        {
            get { return _SelectorType; }
        }
        public string SelectorName
        {
            get { return _SelectorName; }
        }
        public Dictionary<string, string> UnmanagedProperties
        {
            get { return _unmanagedProperties; }
        }
        public Dictionary<string, string> ManagedProperties
        {
            get { return _managedProperties; }
        }

        /// <summary>
        /// Unlike the grouped components, these direct values have no default and read as null
        /// until the parser or caller assigns them.
        /// </summary>
        public CssColorValue Color { get; set; }

        public CssBackground Background
        {
            get { return _background; }
        }

        public CssBorder Border
        {
            get { return _border; }
        }

        public CssText Text
        {
            get { return _text; }
        }
        public CssFont Font
        {
            get { return _font; }
        }
        public CssPadding Padding
        {
            get { return _padding; }
        }
        public CssMargin Margin
        {
            get { return _margin; }
        }
        public CssVertical Vertical
        {
            get { return _vertical; }
        }
        public CssSizeValue Width{ get; set; }

        public CssSizeValue Height { get; set; }
        public CssCoordinateValue Left { get; set; }

        public CssCoordinateValue Top { get; set; }

        public CssCoordinateValue Right { get; set; }

        public CssCoordinateValue Bottom { get; set; }

        public CssItemPositionValue Position { get; set; }

        public CssDisplayValue Display { get; set; }
        #endregion Properties

        #region ICloneable Methods
        /// <summary>
        /// Returns the copy made by the shared object helper; the explicit interface version below
        /// returns the same result typed as object.
        /// </summary>
        public CssSelector Clone()
        {
            return CommonsUtils.ObjectsUtils.CloneObject(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion ICloneable Methods
    }

    [Serializable()]
    public class CssInsideSelector : CssSelector
    {
        /// <summary>
        /// Parent and child details stay at their defaults, null names and the enum's default type,
        /// until the internal setters run.
        /// </summary>
        private SelectorTypes _parentSelectorType;
        private string _parentSelectorName;
        private SelectorTypes _childSelectorType;
        private string _childSelectorName;
        #region Properties
        public SelectorTypes ParentSelectorType
        {
            get { return _parentSelectorType; }
        }
        public string ParentSelectorName
        {
            get { return _parentSelectorName; }
        }

        public SelectorTypes ChildSelectorType
        {
            get { return _childSelectorType; }
        }
        public string ChildSelectorName
        {
            get { return _childSelectorName; }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// The constructor does not force an inside kind: AddSelector files selectors by
        /// SelectorType, so one built with, say, ClassSelector lands among class selectors.
        /// </summary>
        public CssInsideSelector(SelectorTypes selectorType, string name)
            : base(selectorType, name)
        { }
        #endregion Constructor

        #region SetParams
        /// <summary>
        /// Internal, so outside this assembly the parent and child details are read-only; the
        /// setters may run in any order and each simply overwrites its field.
        /// </summary>
        internal void SetParentSelectorType(SelectorTypes value)
        {
            _parentSelectorType = value;
        }
        internal void SetParentSelectorName(string value)
        {
            _parentSelectorName = value;
        }
        internal void SetChildSelectorType(SelectorTypes value)
        {
            _childSelectorType = value;
        }
        internal void SetChildSelectorName(string value)
        {
            _childSelectorName = value;
        }
        #endregion SetParams
    }
}
