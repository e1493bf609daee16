using System.Collections.Generic;
using CaltaFen.Web.Json.Impl;

namespace CaltaFen.Web.Json
{
    /// <summary>A JSON object: its members by name, in the order they were set.</summary>
    public class JsonObject : JsonData
    {
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>The member's value (null for none); setting it adds or replaces the member.</summary>
        public object this[string name]
        {
            get
            {
                object value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                if (!_values.ContainsKey(name))
                {
                    _names.Add(name);
                }
                _values[name] = value;
            }
        }

        public bool ContainsKey(string name)
        {
            return _values.ContainsKey(name);
        }

        public ICollection<string> Keys
        {
            get { return _names; }
        }

        public int Count
        {
            get { return _names.Count; }
        }

        public override void Write(JsonWriter jsonWriter)
        {
            jsonWriter.WriteObjectStartToken();
            bool first = true;
            foreach (string name in _names)
            {
                if (!first)
                {
                    jsonWriter.WritePairSepartorToken();
                }
                first = false;
                jsonWriter.WriteString(name);
                jsonWriter.WriteKeyValueSplitterToken();
                jsonWriter.WriteObject(_values[name]);
            }
            jsonWriter.WriteObjectEndToken();
        }

        public override object ToObject()
        {
            string typeId = this[Consts.ResolverTypeKey] as string;
            if (typeId == null)
            {
                return this;
            }
            // The typed object is read from the object's own text, the way the serializer reads it.
            var serializer = new JsonSerializer();
            return serializer.Deserialize(ToString(), serializer.TypeResolver.ResolveType(typeId));
        }
    }
}
