/*
 * Holds the Type objects that the JSON converters compare against, read once into static fields so
 * each test reuses them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>The types that the converters test for, looked up once.</summary>
    internal static class Types
    {
        internal static readonly Type Object = typeof(object);
        internal static readonly Type String = typeof(string);
        internal static readonly Type Bool = typeof(bool);
        internal static readonly Type Char = typeof(char);
        internal static readonly Type Byte = typeof(byte);
        internal static readonly Type Sbyte = typeof(sbyte);
        internal static readonly Type Short = typeof(short);
        internal static readonly Type Ushort = typeof(ushort);
        internal static readonly Type Int = typeof(int);
        internal static readonly Type Uint = typeof(uint);
        internal static readonly Type Long = typeof(long);
        internal static readonly Type Ulong = typeof(ulong);
        internal static readonly Type Float = typeof(float);
        internal static readonly Type Double = typeof(double);
        internal static readonly Type Decimal = typeof(decimal);
        internal static readonly Type Guid = typeof(Guid);
        internal static readonly Type DateTime = typeof(DateTime);
        /// <summary>
        /// Enum and Array are the base classes of every enum and array type, so they serve for
        /// assignability tests rather than equality.
        /// </summary>
        internal static readonly Type EnumBase = typeof(Enum);
        internal static readonly Type ArrayBase = typeof(Array);
        internal static readonly Type ArrayList = typeof(ArrayList);
        /// <summary>
        /// These are non-generic interfaces. A generic collection such as List&lt;int&gt; also
        /// implements IEnumerable and IList, so tests against them match it as well.
        /// </summary>
        internal static readonly Type Enumerable = typeof(IEnumerable);
        internal static readonly Type IList = typeof(IList);
        internal static readonly Type IDictionary = typeof(IDictionary);
        /// <summary>
        /// These are open generic definitions, which equal what GetGenericTypeDefinition returns
        /// for a constructed type. For example, List&lt;int&gt; yields ListDef and
        /// Dictionary&lt;string, int&gt; yields DictionaryDef.
        /// </summary>
        internal static readonly Type EnumerableDef = typeof(IEnumerable<>);
        internal static readonly Type CollectionDef = typeof(ICollection<>);
        internal static readonly Type IListDef = typeof(IList<>);
        internal static readonly Type ListDef = typeof(List<>);
        internal static readonly Type IDictionaryDef = typeof(IDictionary<,>);
        internal static readonly Type DictionaryDef = typeof(Dictionary<,>);
        /// <summary>
        /// The library's own JSON container types, so that values already in that form can be
        /// recognized.
        /// </summary>
        internal static readonly Type JsonArray = typeof(JsonArray);
        internal static readonly Type JsonObject = typeof(JsonObject);
    }
}
