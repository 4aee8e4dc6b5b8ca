using System;
using System.ComponentModel;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Descritor di proprietà dell'entità dinamica, lo utilizzo per la serializzazione di 
    /// oggetti dinamici passati a wcf in modo da dare meno noia nell'ingegnerizzazione di tali oggetti sul lato wcf client.
    /// </summary>
    public class DynamicEntityPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Stays null when the descriptor is built by the name-only or the name-and-type
        /// constructor.
        /// </summary>
        private readonly Attribute[] _attributes;
        private string _propertyname = string.Empty;

        /// <summary>
        /// Tipo della proprietà
        /// </summary>
        private Type _propertyType = typeof(object);

        /// <summary>
        /// Costruttore dedicato alla parte passata da wcf
        /// </summary>
        public DynamicEntityPropertyDescriptor(string name)
            : base(name, null)
        {
            _propertyname = name;
        }

        /// <summary>
        /// Costruttore dedicato alla parte passata da wcf
        /// </summary>
        public DynamicEntityPropertyDescriptor(string name, Type typeProperty)
            : base(name, null)
        {
            _propertyname = name;
            _propertyType = typeProperty;
        }

        /// <summary>
        /// Costruttore dedicato alla parte passata da wcf
        /// </summary>
        public DynamicEntityPropertyDescriptor(string name, Type typeProperty, Attribute[] attributes)
            : base(name, null)
        {
            _propertyname = name;
            _propertyType = typeProperty;
            _attributes = attributes;
        }

        /// <summary>
        /// Costruttore dedicato alla parte passata da wcf in relazione ad un oggetto dell'entità
        /// </summary>
        public DynamicEntityPropertyDescriptor(string name, Attribute[] attributes)
            : base(name, null)
        {
            _propertyname = name;
            _attributes = attributes;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof (DynamicEntity); }
        }

        public override object GetValue(object component)
        {
            // Any component that is not a DynamicEntity reads as null, and SetValue ignores it.
            if (component is DynamicEntity)
            {
                return ((DynamicEntity) component)[_propertyname];
            }
            return null;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            if (component is DynamicEntity)
            {
                // This is true for string and also for object, the default type, so such
                // properties always store text and null becomes an empty string. Example: setting
                // 5 on an untyped descriptor stores "5".
                if (PropertyType.IsAssignableFrom(typeof (string)))
                    ((DynamicEntity) component)[_propertyname] = (value ?? String.Empty).ToString();
                else
                    ((DynamicEntity) component)[_propertyname] = value;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                // A new collection is built on every read from whatever array was passed in.
                return new AttributeCollection(_attributes);
            }
        }
    }
}
