/*
 * Describes, per type, which public instance properties and fields JSON reads and writes, holding
 * them both in an ordered list and in a name lookup. Instances are built on first request through
 * Get and cached in a shared SafeDictionary keyed by Type, so later lookups for that type return
 * the same instance. Properties are taken first and then fields, each in the order reflection
 * returns them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl
{
    /// <summary>
    /// The members of a class or struct that JSON carries: its public instance properties and
    /// fields (less those marked [ScriptIgnore] and indexers), by name; built once a type.
    /// </summary>
    internal sealed class JsonTypeInfo
    {
        private static readonly SafeDictionary<Type, JsonTypeInfo> _types = new SafeDictionary<Type, JsonTypeInfo>();

        private readonly List<JsonFieldInfo> _fields = new List<JsonFieldInfo>();
        private readonly Dictionary<string, JsonFieldInfo> _byName = new Dictionary<string, JsonFieldInfo>();

        private JsonTypeInfo(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                JsonFieldInfo info;
                // The name check comes first so that a second member with a taken name is skipped
                // instead of making Dictionary.Add throw. Only accepted members are recorded, so a
                // property rejected by TryNewJsonFieldInfo leaves its name free for a same-named
                // field.
                if (!_byName.ContainsKey(property.Name) && JsonFieldInfo.TryNewJsonFieldInfo(property, out info))
                {
                    Add(property.Name, info);
                }
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                JsonFieldInfo info;
                if (!_byName.ContainsKey(field.Name) && JsonFieldInfo.TryNewJsonFieldInfo(field, out info))
                {
                    Add(field.Name, info);
                }
            }
        }

        private void Add(string name, JsonFieldInfo info)
        {
            // The list and the dictionary are filled together, so Fields and TryGetField always
            // hold the same members.
            _fields.Add(info);
            _byName.Add(name, info);
        }

        internal static JsonTypeInfo Get(Type type)
        {
            return _types.GetValue(type, t => new JsonTypeInfo(t));
        }

        internal IList<JsonFieldInfo> Fields
        {
            get { return _fields; }
        }

        /// <summary>
        /// The lookup is case-sensitive, using the default string comparer.
        /// </summary>
        internal bool TryGetField(string name, out JsonFieldInfo field)
        {
            return _byName.TryGetValue(name, out field);
        }
    }
}
