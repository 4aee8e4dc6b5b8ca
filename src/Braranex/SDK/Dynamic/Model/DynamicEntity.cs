using System.Collections.Generic;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Entità dinamica: i valori delle proprietà sono letti e scritti per nome.
    /// An unknown name reads as null.
    /// </summary>
    public class DynamicEntity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get
            {
                object value;
                return _values.TryGetValue(propertyName, out value) ? value : null;
            }
            set { _values[propertyName] = value; }
        }
    }
}
