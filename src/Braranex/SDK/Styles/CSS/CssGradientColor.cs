/*
 * Models gradient color stops. CssGradientColorValue is either a named color or an RGB triple, and
 * its kind is fixed at construction in ColorValueType; only Offset can change afterwards.
 * CssGradientColorOffsetValue pairs an offset type with an integer value and is read-only once
 * built. Both types clone through ObjectsUtils.CloneObject, whether reached through the generic or
 * the non-generic interface.
 */
using System;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable()]
    public class CssGradientColorValue : ICloneable<CssGradientColorValue>, ICloneable
    {
        /// <summary>
        /// A name-only color leaves Offset null and the R, G and B channels null.
        /// </summary>
        public CssGradientColorValue(string name)
            : this(name, null)
        { }

        public CssGradientColorValue(string name, CssGradientColorOffsetValue offset)
        {
            this._name = name;
            this._type = ColorValueTypes.Name;
            this.Offset = offset;
        }

        public CssGradientColorValue(int R, int G, int B)
            : this(R, G, B, null)
        { }

        /// <summary>
        /// An RGB color leaves Name null. The channels are stored without range checks, so 300 is
        /// kept as 300.
        /// </summary>
        public CssGradientColorValue(int R, int G, int B, CssGradientColorOffsetValue offset)
        {
            this._r = R;
            this._g = G;
            this._b = B;
            this._type = ColorValueTypes.Rgb;
            this.Offset = offset;
        }

        /// <summary>
        /// The channels are nullable so that a named color reports null for R, G and B.
        /// </summary>
        private int? _b;
        public int? R { get { return _r; } }

        private int? _g;
        public int? G { get { return _g; } }

        private int? _r;
        public int? B { get { return _b; } }

        private string _name;
        public string Name { get { return _name; } }

        private ColorValueTypes _type;
        public ColorValueTypes ColorValueType { get { return _type; } }

        private GradientColorOffsetTypes? _offsetType;
        /// <summary>
        /// Offset is the only settable member, so a stop's position can change after construction
        /// while its color cannot.
        /// </summary>
        public CssGradientColorOffsetValue Offset { get; set; }

        public CssGradientColorValue Clone()
        {
            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject<CssGradientColorValue>(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }

    [Serializable()]
    public class CssGradientColorOffsetValue : ICloneable<CssGradientColorOffsetValue>, ICloneable
    {
        private GradientColorOffsetTypes _offsetType;
        public GradientColorOffsetTypes OffsetType { get { return _offsetType; } }

        private int _value;
        public int Value { get { return _value; } }

        /// <summary>
        /// The offset type and value are fixed here, since both properties have getters only.
        /// </summary>
        public CssGradientColorOffsetValue(GradientColorOffsetTypes offsetType, int value)
        {
            this._offsetType = offsetType;
            this._value = value;
        }

        public CssGradientColorOffsetValue Clone()
        {
            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject<CssGradientColorOffsetValue>(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
