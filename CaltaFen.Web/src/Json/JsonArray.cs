using System;
using System.Collections.Generic;

namespace CaltaFen.Web.Json
{
    /// <summary>A JSON array of values (strings, numbers, booleans, null, JsonObject, JsonArray).</summary>
    public class JsonArray : JsonData
    {
        private readonly List<object> _items = new List<object>();

        public int Count
        {
            get { return _items.Count; }
        }

        public object this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public void Add(object item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// The items as an array of the element type: each item is taken as it is when it is of
        /// that type, an inner JsonArray becomes an inner array, and other values are converted.
        /// </summary>
        public Array ToArray(Type elementType)
        {
            Array array = Array.CreateInstance(elementType, _items.Count);
            for (int i = 0; i < _items.Count; i++)
            {
                array.SetValue(ConvertItem(_items[i], elementType), i);
            }
            return array;
        }

        private static object ConvertItem(object item, Type type)
        {
            if (item == null || type.IsInstanceOfType(item))
            {
                return item;
            }
            var innerArray = item as JsonArray;
            if (innerArray != null && type.IsArray)
            {
                return innerArray.ToArray(type.GetElementType());
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, item);
            }
            if (type == typeof(Guid))
            {
                return new Guid(Convert.ToString(item));
            }
            return Convert.ChangeType(item, type);
        }

        public override void Write(JsonWriter jsonWriter)
        {
            jsonWriter.WriteArrayStartToken();
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                {
                    jsonWriter.WritePairSepartorToken();
                }
                jsonWriter.WriteObject(_items[i]);
            }
            jsonWriter.WriteArrayEndToken();
        }

        public override object ToObject()
        {
            return this;
        }
    }
}
