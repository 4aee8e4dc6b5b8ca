/*
 * Compares objects by a list of named properties or public fields read through reflection. The
 * keys are applied in list order, each ascending or descending. PropertyCompareInfo holds one
 * key's name and direction, and PropertyComparer walks the keys and returns the first non-zero
 * comparison. Nulls sort before values in ascending order and after them in descending order. The
 * non-generic Compare forwards only when both arguments are assignable to T, and otherwise reports
 * them as equal.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

#endregion


namespace Braranex.SDK.Collections
{
    public class PropertyCompareInfo
    {
        private string _property;

        /// <summary>
        /// Gets the name of the target property.
        /// </summary>
        public string PropertyName
        {
            get { return _property; }
        }

        /// <summary>
        /// Gets or sets the direction of comparison.
        /// </summary>
        public ListSortDirection Direction { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyCompareInfo"/> class
        /// using the specified property and a <see cref="ListSortDirection.Descending"/> value as
        /// order type.
        /// </summary>
        public PropertyCompareInfo(string property)
        {
            _property = property;
            // Without an explicit direction, a key sorts descending.
            Direction = ListSortDirection.Descending;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyCompareInfo"/> class
        /// using the specified property and order.
        /// </summary>
        public PropertyCompareInfo(string property, ListSortDirection direction)
        {
            _property = property;
            Direction = direction;
        }
    }

    public class PropertyComparer<T> : IBindingComparer<T>, IComparer<T>, IComparer
    {
        protected IList<PropertyCompareInfo> _properties;

        [Obsolete("Non utilizzata")]
        [Browsable(false)]
        public int MyProperty { get; set; }

        public PropertyComparer()
            : this(null)
        {
        }

        public PropertyComparer( IList<PropertyCompareInfo> properties )
        {
            if (properties == null)
            {
                // A null list becomes an empty one, so every pair compares equal.
                properties = new List<PropertyCompareInfo>();
            }

            _properties = properties;
        }

        public int Compare(T x, T y)
        {
            // Both objects must have the same runtime type, because members are looked up on each
            // one. Null arguments throw here.
            if(x.GetType() != y.GetType())
                throw new ArgumentException("Can't compare " + x.GetType() + " with " + y.GetType());

            int res = 0;

            for (int i = 0; i < _properties.Count; i++)
            {
                var propertyName = _properties[i].PropertyName;
                var descending = (_properties[i].Direction == ListSortDirection.Descending);

                // x
                object xval = null;
                // A public property is tried first, then a public field of the same name; a name
                // that matches neither throws.
                var xProperty = x.GetType().GetProperty(propertyName);
                if (xProperty != null)
                {
                    xval = xProperty.GetValue(x, null);
                }
                else
                {
                    var xField = x.GetType().GetField(propertyName);
                    if (xField != null)
                        xval = xField.GetValue(x);
                    else
                        throw new Exception("Field or Property " + propertyName + " not found in " + x.GetType());
                }

                // y
                object yval = null;
                var yProperty = y.GetType().GetProperty(propertyName);
                if (yProperty != null)
                {
                    yval = yProperty.GetValue(y, null);
                }
                else
                {
                    var yField = y.GetType().GetField(propertyName);
                    if (yField != null)
                        yval = yField.GetValue(y);
                    else
                        throw new Exception("Field or Property " + propertyName + " not found in " + y.GetType());
                }

                // null sorts before any value, as "" cannot be compared with a number or a date
                if ((xval == null) != (yval == null))
                    return (xval == null ? -1 : 1) * (descending ? -1 : 1);
                // When only one side is null, the previous line has already returned: x null and y
                // 5 gives -1 ascending and 1 descending. Past that point both values are null or
                // neither is, and two nulls become empty strings that compare equal.
                if (xval == null) xval = xval ?? "";
                if (yval == null) yval = yval ?? "";

                // Both values must implement IComparable, otherwise an ArgumentException names the
                // property and its type.
                var icx = xval as IComparable;
                var icy = yval as IComparable;

                // cast check
                if (icx == null)
                    throw 
                        new ArgumentException("Property '" + 
                            propertyName + 
                            "' of type " + 
                            xval.GetType() + 
                            " is not IComparable");

                if (icy == null)
                    throw 
                        new ArgumentException("Property '" +
                            propertyName + 
                            "' of type " +
                            yval.GetType() +
                            " is not IComparable");

                // The sign flips for descending keys: comparing 3 with 7 gives a negative result
                // ascending and a positive one descending.
                res = icx.CompareTo(yval)*(descending ? -1 : 1);

                // The first key that differs decides the result; later keys only break ties.
                if (res != 0)
                    return res;
            }

            // Zero here means every key compared equal, or the list had no keys.
            return res;
        }

        #region IEqualityComparer<T> Members
        
        /// <summary>
        /// Equality ignores the keys and uses the items' own Equals and GetHashCode.
        /// </summary>
        public bool Equals(T xVal, T yVal)
        {
            return xVal.Equals(yVal);
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }

        #endregion

        #region IComparer Members

        int IComparer.Compare(object x, object y)
        {
            // Objects not assignable to T compare as equal instead of throwing.
            if (typeof(T).IsAssignableFrom(x.GetType()) &&
                typeof(T).IsAssignableFrom(y.GetType())
                )
                return Compare((T)x, (T)y);

            return 0;
        }

        #endregion

        /// <summary>
        /// Identifies a list of order property
        /// </summary>
        public IList<PropertyCompareInfo> Properties
        {
            // Returns the live list, so keys added or changed through it affect later comparisons.
            get { return _properties; }
        }
    }
}
