using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Classe dedicata alla definizione dell'entita
    /// </summary>
    public class EntityBridge : ICustomTypeDescriptor, IDisposable
    {

        #region Metodi pubblici

        /// <summary>
        /// Indexer dedicato alla parte di serializzazione in merito alla proprietà da stampare.
        /// </summary>
        public IGetSetInvoker this[string key]
            {
            // An unknown key yields null instead of throwing; keys are matched case-sensitively.
            get
                {
                    return _values.ContainsKey(key) ? _values[key] : null;
                }
            set
                {
                    // The value is checked before the key, so a null value with an empty key
                    // reports the value error.
                    if (value == null)
                    {
                        throw new ArgumentNullException("Il valore passato all'entità non può essere nullo");
                    }
                    if (string.IsNullOrEmpty(key))
                    {
                        throw new ArgumentNullException("La chiave della lista non può essere ne nulla ne vuota");
                    }

                    // Replacing an existing key does not dispose the invoker it replaces.
                    if (_values.ContainsKey(key))
                    {
                        _values[key] = value;
                    }
                    else
                    {
                        _values.Add(key, value);
                    }

            }
            }

        /// <summary>
        /// Attributi non ancora implementati
        /// </summary>
        /// <returns></returns>
        public AttributeCollection GetAttributes()
        {
            // Attributes, component name, converter and events all throw NotSupportedException;
            // only the property members give an answer.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nome della classe
        /// </summary>
        /// <returns></returns>
        public string GetClassName()
        {
            return "EntityBridge";
        }

        /// <summary>
        /// Nome del componente non implementato
        /// </summary>
        /// <returns></returns>
        public string GetComponentName()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Non implementato
        /// </summary>
        /// <returns></returns>
        public TypeConverter GetConverter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Non Implementato
        /// </summary>
        /// <returns></returns>
        public EventDescriptor GetDefaultEvent()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ritorna la proprietà di default
        /// </summary>
        /// <remarks>
        /// Ritorna sempre nulla nessuna proprietà di default.
        /// </remarks>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>
        /// Non Implementato
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        /// <summary>
        /// Non Implementato
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Non Implementato
        /// </summary>
        public EventDescriptorCollection GetEvents()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Restituisce le proprietà dell'oggetto nascosto
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Builds one descriptor per key, in dictionary order; the attributes filter is
            // ignored. The descriptors take type and read-only from the invoker and look it up again
            // on every get or set, so later replacements are seen by descriptors already handed out.
            List<EntityBridgePropertyDescription> propertyDescribed = new List<EntityBridgePropertyDescription>();
            foreach (string key in _values.Keys)
            {
                //Aggiungo alla serializzazione i descriptors (i nomi delle proprietà da interpretare)
                propertyDescribed.Add(new EntityBridgePropertyDescription(key, _values[key]));
            }
            return new PropertyDescriptorCollection(propertyDescribed.ToArray());
        }

        /// <summary>
        /// Aggiungo alla serializzazione i descriptors (i nomi delle proprietà da interpretare)
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Owner della proprietà
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The bridge owns every property, which is why the descriptors receive the bridge and
            // resolve the invoker by name.
            return this;
        }

        #endregion

        /// <summary>
        /// Metodo dedicato all'implementazione dell'interfaccia disposable
        /// </summary>
        public void Dispose()
        {
            // Disposes every invoker and then drops the dictionary. After this the indexer,
            // GetProperties and a second Dispose fail with NullReferenceException.
            foreach (IGetSetInvoker cl in _values.Values)
            {
                cl.Dispose();
            }
            _values = null;
            GC.SuppressFinalize(this);
        }

         /// <summary>
        /// Elementi che compongono la lista delle proprietà dell'oggetto nascosto
        /// </summary>
        private Dictionary<string, IGetSetInvoker> _values = new Dictionary<string, IGetSetInvoker>();
    }
}
