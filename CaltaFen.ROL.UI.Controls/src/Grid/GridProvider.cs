using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// Base of the providers of web grid forms. The form data the client posts comes as a plain
    /// JSON object and is kept as a FormData view of it. The indexer reads and writes a property
    /// of the provider by name; a name that is no property is kept with the provider.
    /// </summary>
    public class GridProvider : WebFromProvider, IGridProvider
    {
        private object _formData;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public string FormStyle { get; set; }

        public object FormData
        {
            get { return _formData; }
            set
            {
                IDictionary<string, object> values = value as IDictionary<string, object>;
                _formData = values != null && !(value is FormData) ? new FormData(values) : value;
            }
        }

        public object CommandResult { get; set; }

        public string AlertMessage { get; set; }

        public object this[string name]
        {
            get
            {
                PropertyInfo property = FindProperty(name);
                if (property != null && property.CanRead)
                {
                    return property.GetValue(this, null);
                }
                object value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                PropertyInfo property = FindProperty(name);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(this, value, null);
                }
                else
                {
                    _values[name] = value;
                }
            }
        }

        private PropertyInfo FindProperty(string name)
        {
            PropertyInfo property = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.GetIndexParameters().Length == 0 ? property : null;
        }
    }
}
