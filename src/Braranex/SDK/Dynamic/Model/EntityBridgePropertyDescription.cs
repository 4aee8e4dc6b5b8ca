using System;
using System.ComponentModel;
using System.Reflection;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Classe dedicata alla descrzione della singola proprietà
    /// </summary>
    public class EntityBridgePropertyDescription : PropertyDescriptor
    {
        private string _propertyname = string.Empty;

        /// <summary>
        /// Tipo della proprietà
        /// </summary>
        private Type _propertyType = typeof(object);

        /// <summary>
        /// Vero se la proprietà di riferimento non ha un set pubblico
        /// </summary>
        private bool _readOnly;
        
        /// <summary>
        /// Costruttore della classe che mi istanzia le proprietà
        /// </summary>
        public EntityBridgePropertyDescription(string name)
            : base(name, null)
        {
            _propertyname = name;
        }

        /// <summary>
        /// Costruttore che prende tipo e sola lettura dall'invoker della proprietà
        /// </summary>
        public EntityBridgePropertyDescription(string name, IGetSetInvoker invoker)
            : this(name)
        {
            if (invoker.GetMethod != null)
                _propertyType = invoker.GetMethod.ReturnType;
            _readOnly = invoker.SetMethod == null;
        }

        /// <summary>
        /// Metodo di disattivazzione del valore predefinito, non usato per il momento
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Ritorna il type di riferimento all'entità di riferimento
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(EntityBridge); }
        }

        /// <summary>
        /// Metodo che mi tira su il valore da notificare.
        /// </summary>
        public override object GetValue(object component)
        {
            // Requires the name to be present in the bridge and the wrapped property to have a
            // public getter. The value is read by reflection from the invoker's reference object.
            if (component is EntityBridge)
            {
                IGetSetInvoker gs = (((EntityBridge)component)[_propertyname]);
                MethodInfo getInfo = gs.GetMethod;
                return getInfo.Invoke(gs.ReferenceClass, null);
            }
            return null;
        }

        /// <summary>
        /// Proprietà di sola lettura se la proprietà di riferimento non ha un set pubblico
        /// </summary>
        public override bool IsReadOnly
        {
            get { return _readOnly; }
        }

        /// <summary>
        /// Tipo della proprietà all'interno della classe di riferimento
        /// </summary>
        public override Type PropertyType
        {
            // Object unless the descriptor was built from the invoker.
            get { return _propertyType; }
        }

        /// <summary>
        /// Metodo di ressetaggio del valore proprietà non attivato
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Metodo di settaggio dle valore della proprietà
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if (component is EntityBridge)
            {
                IGetSetInvoker gs = (((EntityBridge)component)[_propertyname]);
                MethodInfo setInfo = gs.SetMethod;
                // The value is passed through unconverted. MethodInfo.Invoke throws
                // ArgumentException when it does not match the property type, and a property
                // without a public setter has no SetMethod to call.
                setInfo.Invoke(gs.ReferenceClass, new[] { value });
            }
        }

        /// <summary>
        /// Metodo di notifica del cambiamento del valore di proprietà non implementato.
        /// Per il momento non applicabile.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so designers and serializers that check this treat every value as not
            // needing to be persisted.
            return false;
        }
    }
}
