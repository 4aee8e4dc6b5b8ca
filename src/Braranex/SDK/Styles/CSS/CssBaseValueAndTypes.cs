/*
 * Defines serializable CSS value holders. Each wraps one typed Value (a string array, a size with
 * its unit, a vertical alignment, a text decoration, a text alignment or a wrap type) together
 * with the Important flag inherited from CssBaseValue, which is set by the constructors that take
 * it. Size and wrap values can be cloned through both the generic ICloneable<T> and the
 * non-generic ICloneable, and both routes go through ObjectsUtils.CloneObject. CssVertical groups
 * a vertical-alignment value, and StyleParsingException carries the message of a style parsing
 * error.
 */
using System;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssStringArrayValue : CssBaseValue
    {
        public CssStringArrayValue()
        { }

        /// <summary>
        /// Stores the array reference as given, so later changes to the caller's array show through
        /// Value.
        /// </summary>
        public CssStringArrayValue(string[] value, bool important)
        {
            this.Value = value;
            this.Important = important;
        }

        public string[] Value { get; set; }
    }

    /// <summary>
    /// Css extensions val:
    /// <list type="bullet">fonsize:5pt or 5pix</list>
    /// <list type="bullet">word spacing:20px</list>
    /// </summary>
    [Serializable()]
    public class CssSizeValue : CssBaseValue, ICloneable<CssSizeValue>, ICloneable
    {
        public CssSizeValue() { }

        /// <summary>
        /// This overload does not set Important, so it keeps whatever value CssBaseValue gives it.
        /// </summary>
        public CssSizeValue(float value, SizeValueTypes valueType)
        {
            this.Value = value;
            this.ValueType = valueType;
        }

        public CssSizeValue(float value, SizeValueTypes valueType, bool important)
        {
            this.Value = value;
            this.ValueType = valueType;
            this.Important = important;
        }

        public CssSizeValue Clone()
        {
            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject<CssSizeValue>(this);
        }

        /// <summary>
        /// The explicit non-generic implementation forwards to the typed Clone, so both interfaces
        /// produce the same kind of copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public SizeValueTypes ValueType { get; set; }

        /// <summary>
        /// Holds only the number, for example the 20 of "20px", while the unit is kept separately
        /// in ValueType.
        /// </summary>
        public float Value { get; set; }
    }

    [Serializable()]
    public class CssVertical
    {
        /// <summary>
        /// Align text vertically: super | top | middle | bottom | baseline | -% | -mm | -cm | -in | -pt | -pc | -px
        /// </summary>
        public CssVerticalAlignementsValue Align { get; set; }
    }

    public class StyleParsingException : Exception
    {
        public StyleParsingException(string message) : base(message) { }
    }

    [Serializable()]
    public class CssVerticalAlignementsValue : CssBaseValue
    {
        public CssVerticalAlignementsValue() { }

        /// <summary>
        /// Unlike the two-argument overload, this constructor leaves Important untouched.
        /// </summary>
        public CssVerticalAlignementsValue(VerticalAlignements value)
        {
            this.Value = value;
        }

        /// <summary>
        /// The explicit base() call is equivalent to the implicit call made by the other
        /// constructors.
        /// </summary>
        public CssVerticalAlignementsValue(VerticalAlignements value, bool important)
        : base()
        {
            this.Value = value;
            this.Important = important;
        }

        public VerticalAlignements Value{ get; set; }
    }

    [Serializable()]
    public class CssTextDecorationsValue : CssBaseValue
    {
        public CssTextDecorationsValue() { }

        public CssTextDecorationsValue(TextDecorations value, bool important)
            : base()
        {
            this.Value = value;
            this.Important = important;
        }

        public TextDecorations Value { get; set; }
    }

    [Serializable()]
    public class CssTextAlignmentsValue : CssBaseValue
    {
        public CssTextAlignmentsValue() { }

        public CssTextAlignmentsValue(TextAlignments value, bool important)
            : base()
        {
            this.Value = value;
            this.Important = important;
        }

        public TextAlignments Value { get; set; }
    }

    [Serializable()]
    public class CssWrapValue : CssBaseValue, ICloneable<CssWrapValue>, ICloneable
    {
        public CssWrapValue() { }

        public CssWrapValue(WrapTypes value, bool isImportant)
        {
            this.Value = value;
            // base.Important is the same inherited flag that the other value classes set through
            // this.Important.
            base.Important = isImportant;
        }

        public WrapTypes Value { get; set; }

        public CssWrapValue Clone()
        {
            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject<CssWrapValue>(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
