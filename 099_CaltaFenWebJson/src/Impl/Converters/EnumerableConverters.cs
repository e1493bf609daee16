/*
 * Chooses and implements the converters that turn collections into JSON arrays or objects and read
 * them back. GetEnumerableConverter tests the declared type from most specific to least:
 * ArrayList, then generic dictionary, list, collection and enumerable definitions, then
 * non-generic IDictionary and IList, and finally any IEnumerable. Each converter's Write walks the
 * items and puts a separator between them, passing elements either to the IValueIO for their
 * generic type or to JsonWriter.WriteObject. Each Read builds a container for the requested type
 * and fills it from the reader. Converters hand work to one another through the shared static
 * instances, so interface types such as IList<T> or IEnumerable<T> are read into concrete List<T>
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.Web.Json.Impl.Util;

namespace CaltaFen.Web.Json.Impl.Converters
{
    internal abstract class EnumerableConverters
    {
        #region 实例化
        /// <summary>
        /// One shared instance of each converter; none of them keeps state between calls. The
        /// nested converters reach each other through these fields only when Write or Read runs, so
        /// the order in which the static fields are initialized does not matter.
        /// </summary>
        private static readonly IConverter ArrayListEC =
            new ArrayListConverter();

        private static readonly IConverter GenericDictionaryCommonEC =
            new GenericDictionaryCommonConverter();

        private static readonly IConverter DictionaryCommonEC =
            new DictionaryCommonConverter();

        private static readonly IConverter GenericListCommonEC =
            new GenericListCommonConverter();

        private static readonly IConverter ListCommonEC =
            new ListCommonConverter();

        private static readonly IConverter GenericCollectionEC =
            new GenericCollectionConverter();

        private static readonly IConverter GenericCommonEC =
            new GenericCommonConverter();

        private static readonly IConverter TheCommonEC =
            new CommonConverter();
        #endregion

        internal abstract void Write(JsonWriter jsonWriter, object enumerable);

        internal abstract IEnumerable Read(JsonReader jsonReader, Type enumerableType);

        #region 返回枚举类的转换器
        /// <summary>
        /// Example: Dictionary&lt;string, int&gt; has two arguments and is assignable to
        /// IDictionary&lt;string, int&gt;, so it gets GenericDictionaryCommonEC. List&lt;int&gt;
        /// has one argument and matches IList&lt;int&gt; first. Hashtable is not generic but
        /// implements IDictionary, so it gets DictionaryCommonEC. A two-argument generic type that
        /// is not a generic dictionary falls through to the non-generic checks.
        /// </summary>
        internal static IConverter GetEnumerableConverter(
            Type enumerableType)
        {
            if (enumerableType == null)
            {
                throw new ArgumentNullException("enumerableType");
            }

            // 精确匹配
            if (enumerableType == Types.ArrayList)
            {
                return ArrayListEC;
            }

            if (enumerableType.IsGenericType)
            {
                var typeArgs = enumerableType.GetGenericArguments();

                if (typeArgs.Length == 2)
                {
                    // IDictionary<String, User>,Dictionary<String, User>
                    if (Types.IDictionaryDef.MakeGenericType(
                        typeArgs).IsAssignableFrom(enumerableType))
                    {
                        return GenericDictionaryCommonEC;
                    }
                }
                else
                {
                    // The list test comes before the collection and enumerable tests, so a type
                    // implementing all three is read as a list.
                    if (Types.IListDef.MakeGenericType(
                        typeArgs).IsAssignableFrom(enumerableType))
                    {
                        return GenericListCommonEC;
                    }
                    if (Types.CollectionDef.MakeGenericType(
                        typeArgs).IsAssignableFrom(enumerableType))
                    {
                        return GenericCollectionEC;
                    }
                    if (Types.EnumerableDef.MakeGenericType(
                        typeArgs).IsAssignableFrom(enumerableType))
                    {
                        return GenericCommonEC;
                    }
                }
            }

            // IDictionary is tested before IList, so a type implementing both is written as a JSON
            // object.
            if (Types.IDictionary.IsAssignableFrom(enumerableType))
            {
                return DictionaryCommonEC;
            }
            if (Types.IList.IsAssignableFrom(enumerableType))
            {
                return ListCommonEC;
            }

            // Everything else, including generic types whose arguments satisfy none of the generic
            // tests, is treated as a plain IEnumerable.
            return TheCommonEC;
        }
        #endregion

        #region 通用序列化转换器
        /// <summary>
        /// Writes any IEnumerable as a JSON array, calling WriteObject on each item, but can read
        /// back only the exact Types.Enumerable type.
        /// </summary>
        private sealed class CommonConverter : IConverter
        {
            public void Write(
                JsonWriter jsonWriter, object enumerableObject)
            {
                var list = (IEnumerable)enumerableObject;

                jsonWriter.WriteArrayStartToken();
                // The flag becomes true after the first item, so a separator comes before every
                // item except the first. An empty sequence produces just the start and end tokens.
                bool isFirstPair = false;
                foreach (var item in list)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    jsonWriter.WriteObject(item);
                }
                jsonWriter.WriteArrayEndToken();
            }

            public object Read(JsonReader jsonReader,
                Type enumerableType)
            {
                // Only the exact Types.Enumerable type is readable, as an ArrayList of untyped
                // items. Any other type that reaches this converter has no known container and
                // raises JsonException.
                if (enumerableType == Types.Enumerable)
                {
                    return ArrayListEC.Read(
                        jsonReader, Types.ArrayList);
                }
                throw new JsonException(string.Format(
                "不支持{0}的序列化！", enumerableType.FullName));
            }
        }
        #endregion

        #region 泛型序列化转换器
        // 直接委托给List<>的常规处理
        private sealed class GenericCommonConverter : IConverter
        {
            /// <summary>
            /// The element type comes from the first generic argument of the object's runtime type,
            /// not from the declared type; for a List&lt;int&gt; that is int. One IValueIO is
            /// fetched per call, before the loop. Items of a special type go through it; all other
            /// items go through WriteObject.
            /// </summary>
            public void Write(
                JsonWriter jsonWriter, object enumerableObject)
            {
                var list = (IEnumerable)enumerableObject;
                var type = list.GetType().GetGenericArguments()[0];
                var valueIO = ValueIOs.GetValueIO(type);

                jsonWriter.WriteArrayStartToken();
                bool isFirstPair = false;
                foreach (var item in list)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    if (valueIO.IsForSpecialType)
                    {
                        valueIO.Output(item, jsonWriter);
                    }
                    else
                    {
                        jsonWriter.WriteObject(item);
                    }
                }
                jsonWriter.WriteArrayEndToken();
            }
            public object Read(JsonReader jsonReader,
                Type enumerableType)
            {
                // Only IEnumerable<T> itself is readable. It is rewritten as List<T> and read by
                // GenericListCommonEC, so IEnumerable<int> comes back as a List<int>.
                if (enumerableType.GetGenericTypeDefinition() ==
                    Types.EnumerableDef)
                {
                    return EnumerableConverters.GenericListCommonEC.Read(
                        jsonReader, Types.ListDef.MakeGenericType(
                        enumerableType.GetGenericArguments()[0]));
                }
                throw new JsonException(string.Format(
                "不支持{0}的序列化！", enumerableType.FullName));
            }
        }
        #endregion

        #region 非泛型列表序列化转换器
        /// <summary>
        /// Handles non-generic IList types other than ArrayList, with every element read and
        /// written as an untyped object.
        /// </summary>
        private sealed class ListCommonConverter : IConverter
        {
            public void Write(
                JsonWriter jsonWriter, object enumerable)
            {
                // Items are read by index up to the Count taken before the loop, and each is
                // written through WriteObject.
                var list = (IList)enumerable;
                int i = list.Count;
                jsonWriter.WriteArrayStartToken();
                bool isFirstPair = false;
                for (int j = 0; j < i; j++)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    jsonWriter.WriteObject(list[j]);
                }
                jsonWriter.WriteArrayEndToken();
            }
            public object Read(
                JsonReader jsonReader, Type enumerableType)
            {
                // Elements are added in array order. Each is read by ReadObject with no element
                // type, so its type depends only on the JSON.
                var list = CreateListFor(enumerableType);

                while (jsonReader.MoveToNextArrayElement())
                {
                    list.Add(jsonReader.ReadObject());
                }
                return list;
            }
            /// <summary>
            /// The IList interface itself maps to ArrayList. Any other interface has no known
            /// implementation and raises JsonException. A concrete type is created through
            /// InstanceCreator and must implement IList, otherwise the cast throws.
            /// </summary>
            private static IList CreateListFor(Type targetType)
            {
                if (targetType == Types.IList)
                {
                    return new ArrayList();
                }
                if (targetType.IsInterface)
                {
                    throw new JsonException(string.Format(
                        "不支持{0}的序列化！", targetType.FullName));
                }
                return (IList)InstanceCreator.NewInstance(targetType);
            }
        }
        #endregion

        #region 泛型列表序列化转换器
        /// <summary>
        /// Reads through GenericCollectionEC after swapping IList&lt;T&gt; for List&lt;T&gt;.
        /// Writes through one of four paths, chosen by whether the object is a non-generic IList
        /// and whether its element type is special.
        /// </summary>
        private sealed class GenericListCommonConverter : IConverter
        {
            public object Read(
                JsonReader jsonReader, Type enumerableType)
            {
                // Example: IList<string> becomes List<string>. List<string> and other concrete
                // types pass through unchanged.
                if (enumerableType.GetGenericTypeDefinition() ==
                    Types.IListDef)
                {
                    // 如果是List<T>接口,则取List<T>容器
                    enumerableType = Types.ListDef.MakeGenericType(
                        enumerableType.GetGenericArguments()[0]);
                }
                // All generic list reading ends here, in the collection converter, with its cached
                // Add invoker built for element type T.
                return GenericCollectionEC.Read(jsonReader, enumerableType);
            }

            public void Write(JsonWriter jsonWriter, object enumerable)
            {
                var type = enumerable.GetType().GetGenericArguments()[0];
                var valueIO = ValueIOs.GetValueIO(type);
                // List<T> implements the non-generic IList, so it takes the indexed path. A type
                // that implements only the generic interfaces is walked with foreach instead.
                var list = enumerable as IList;
                if (list != null)
                {
                    if (valueIO.IsForSpecialType)
                    {
                        Write(list, jsonWriter, valueIO);
                    }
                    else
                    {
                        ListCommonEC.Write(jsonWriter, enumerable);
                    }
                }
                else
                {
                    if (valueIO.IsForSpecialType)
                    {
                        Write(jsonWriter, (IEnumerable)enumerable, valueIO);
                    }
                    else
                    {
                        TheCommonEC.Write(jsonWriter, enumerable);
                    }
                }
            }

            /// <summary>
            /// Indexed write for special element types: every item goes through the single IValueIO
            /// rather than WriteObject.
            /// </summary>
            private static void Write(IList list, JsonWriter jsonWriter, IValueIO valueIO)
            {
                int i = list.Count;
                jsonWriter.WriteArrayStartToken();
                bool isFirstPair = false;
                for (int j = 0; j < i; j++)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    valueIO.Output(list[j], jsonWriter);
                }
                jsonWriter.WriteArrayEndToken();
            }

            /// <summary>
            /// Same as the indexed overload, but enumerates the items; it is used when the object
            /// is not a non-generic IList.
            /// </summary>
            private static void Write(JsonWriter jsonWriter, IEnumerable enumerable, IValueIO valueIO)
            {
                jsonWriter.WriteArrayStartToken();
                bool isFirstPair = false;
                foreach (var item in enumerable)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    valueIO.Output(item, jsonWriter);
                }
                jsonWriter.WriteArrayEndToken();
            }
        }
        #endregion

        #region 非泛型映射结构序列化转换器
        /// <summary>
        /// Writes non-generic dictionaries as JSON objects and reads them back with untyped keys
        /// and values.
        /// </summary>
        private sealed class DictionaryCommonConverter : IConverter
        {
            public void Write(
                JsonWriter jsonWriter, object enumerableObject)
            {
                var enumerable = (IDictionary)enumerableObject;
                bool isFirstPair = false;
                jsonWriter.WriteObjectStartToken();
                foreach (DictionaryEntry keyValue in enumerable)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    // Keys are written with WriteObject just as values are, so each key's own
                    // runtime type decides how it is rendered.
                    jsonWriter.WriteObject(keyValue.Key);

                    jsonWriter.WriteKeyValueSplitterToken();

                    jsonWriter.WriteObject(keyValue.Value);
                }
                jsonWriter.WriteObjectEndToken();
            }

            public object Read(
                JsonReader jsonReader, Type enumerableType)
            {
                var dic = CreateDictionaryFor(enumerableType);

                // Each pair is read in a fixed order: key, splitter, value. SkipKeyValueSpliter
                // must run between the two reads so that the second read starts at the value. For
                // the Dictionary<object, object> default, IDictionary.Add throws ArgumentException
                // on a repeated key.
                while (jsonReader.MoveToNextKeyValuePair())
                {
                    var key = jsonReader.ReadObject();
                    jsonReader.SkipKeyValueSpliter();
                    dic.Add(key, jsonReader.ReadObject());
                }
                return dic;
            }
            /// <summary>
            /// The IDictionary interface maps to Dictionary&lt;object, object&gt;. Other interfaces
            /// raise JsonException. Concrete types come from InstanceCreator and must implement
            /// IDictionary.
            /// </summary>
            private static IDictionary CreateDictionaryFor(Type targetType)
            {
                if (targetType == Types.IDictionary)
                {
                    // 不知道映射结构的参数类型，使用<Object, Object>
                    return new Dictionary<Object, Object>();
                }
                if (targetType.IsInterface)
                {
                    throw new JsonException(string.Format(
                        "不支持{0}的序列化！", targetType.FullName));
                }
                return (IDictionary)InstanceCreator.NewInstance(targetType);
            }
        }
        #endregion

        #region 泛型映射结构序列化转换器
        /// <summary>
        /// Writes generic dictionaries with typed key and value IValueIOs, and reads them through a
        /// compiled IDictionary&lt;K,V&gt;.Add invoker cached per pair of key and value types.
        /// </summary>
        private sealed class GenericDictionaryCommonConverter : IConverter
        {
            #region 成员
            private const string AddMethodName = "Add";
            /// <summary>
            /// Maps each pair of key and value types to its compiled Add invoker, so dictionaries
            /// with the same argument types reuse one invoker through MakeValueForKey.
            /// </summary>
            private static readonly SafeDictionary<KeyValuePair, FastInvokeHandler> _keyValueType2Handler =
                new SafeDictionary<KeyValuePair, FastInvokeHandler>();
            /// <summary>
            /// Cache key for the pair of types. As a struct with two Type fields it compares by
            /// those fields, so Dictionary&lt;string, int&gt; and SortedDictionary&lt;string,
            /// int&gt; share one entry.
            /// </summary>
            private struct KeyValuePair
            {
                internal readonly Type Key;
                internal readonly Type Value;
                /// <summary>
                /// Expects at least two types: index 0 is the key type and index 1 the value type.
                /// </summary>
                internal KeyValuePair(Type[] keyValueType)
                {
                    Key = keyValueType[0];
                    Value = keyValueType[1];
                }
            }
            /// <summary>
            /// Finds Add on IDictionary&lt;K,V&gt; for this pair and compiles an invoker for it.
            /// The invoker then adds through the interface on any instance implementing it.
            /// </summary>
            private static FastInvokeHandler MakeValueForKey(
                KeyValuePair keyValue)
            {
                var methodInfo = Types.IDictionaryDef.MakeGenericType(
                    keyValue.Key, keyValue.Value).GetMethod(AddMethodName);
                // 赋值处理器
                return (DynamicMethodCompiler.GetMethodInvoker(methodInfo));
            }
            #endregion

            /// <summary>
            /// The key and value IValueIOs come from the runtime type's first two generic
            /// arguments, but the entries are walked through the non-generic IDictionary. The
            /// object must therefore implement that as well, as Dictionary&lt;K,V&gt; does, or the
            /// cast throws InvalidCastException.
            /// </summary>
            public void Write(JsonWriter jsonWriter, object enumerable)
            {
                var keyValueType = enumerable.GetType().GetGenericArguments();

                // fisrtPair starts true and is cleared by the first entry, so a separator comes
                // before every later entry.
                bool fisrtPair = true;

                var keyConverter = ValueIOs.GetValueIO(keyValueType[0]);
                var valueConverter = ValueIOs.GetValueIO(keyValueType[1]);

                jsonWriter.WriteObjectStartToken();
                var list = (IDictionary)enumerable;
                foreach (DictionaryEntry keyValue in list)
                {
                    if (fisrtPair)
                    {
                        fisrtPair = false;
                    }
                    else
                    {
                        jsonWriter.WritePairSepartorToken();
                    }

                    // Keys and values both go through the IValueIO of their generic argument,
                    // never through WriteObject.
                    keyConverter.Output(keyValue.Key, jsonWriter);

                    jsonWriter.WriteKeyValueSplitterToken();

                    valueConverter.Output(keyValue.Value, jsonWriter);
                }
                jsonWriter.WriteObjectEndToken();
            }

            public object Read(JsonReader jsonReader, Type enumerableType)
            {
                // GetEnumerableConverter routes a type here only when it is assignable to
                // IDictionary<K,V> built from these same arguments, so index 0 is the key type and
                // index 1 the value type.
                var keyValueType = enumerableType.GetGenericArguments();

                var collection = CreateGenericDictionaryInstance(
                    enumerableType, keyValueType);

                var fastInvokeMethod = _keyValueType2Handler.GetValue(
                    new KeyValuePair(keyValueType), MakeValueForKey);

                var keyelementType = keyValueType[0];
                var valueelementType = keyValueType[1];

                var keyConverter = ValueIOs.GetValueIO(keyelementType);
                var valueConverter = ValueIOs.GetValueIO(valueelementType);

                // For each pair the key is read, the splitter skipped, and the value read while
                // the argument array is built, so the reads follow the JSON order. Example:
                // {"a":1} read into Dictionary<string, int> passes "a" and 1 to the cached Add.
                // Add on Dictionary<K,V> fails on a repeated key.
                while (jsonReader.MoveToNextKeyValuePair())
                {
                    var keyValue = keyConverter.Input(jsonReader, keyelementType);
                    jsonReader.SkipKeyValueSpliter();
                    fastInvokeMethod.Invoke(
                        collection, new object[] { keyValue, valueConverter.Input(
                        jsonReader, valueelementType) });
                }

                return collection;
            }
            /// <summary>
            /// IDictionary&lt;K,V&gt; maps to a new Dictionary&lt;K,V&gt;. Other interfaces raise
            /// JsonException. Concrete types are created by InstanceCreator.
            /// </summary>
            private static object CreateGenericDictionaryInstance(
                Type targetType, Type[] keyValueType)
            {
                if (targetType.GetGenericTypeDefinition() == Types.IDictionaryDef)
                {
                    return InstanceCreator.NewInstance(Types.DictionaryDef.
                        MakeGenericType(keyValueType));
                }
                if (targetType.IsInterface)
                {
                    throw new JsonException(string.Format("不支持{0}的序列化！",
                        targetType.FullName));
                }
                return InstanceCreator.NewInstance(targetType);
            }
        }
        #endregion

        #region 泛型集合序列化转换器
        /// <summary>
        /// Reads generic collections element by element through a cached Add invoker, and writes by
        /// delegating to GenericCommonEC.
        /// </summary>
        private sealed class GenericCollectionConverter : IConverter
        {
            #region 成员
            private const string MethodName = "Add";
            /// <summary>
            /// Compiled Add invokers keyed by element type alone, shared by every target type with
            /// that element type.
            /// </summary>
            private static readonly SafeDictionary<Type, FastInvokeHandler> _elementType2FastInvokeHandler =
                new SafeDictionary<Type, FastInvokeHandler>();
            private static FastInvokeHandler MakeValueForKey(Type elementType)
            {
                var methodInfo = Types.CollectionDef.MakeGenericType(
                    elementType).GetMethod(MethodName);

                // 赋值处理器
                return (DynamicMethodCompiler.GetMethodInvoker(methodInfo));
            }
            #endregion

            public void Write(JsonWriter jsonWriter, object enumerable)
            {
                // Writing matches IEnumerable<T>: elements go through the element type's IValueIO
                // when it is special, otherwise through WriteObject.
                EnumerableConverters.GenericCommonEC.Write(jsonWriter, enumerable);
            }

            /// <summary>
            /// The element type is the declared type's first generic argument. Example:
            /// IList&lt;int&gt; becomes List&lt;int&gt; in GenericListCommonConverter; reading
            /// [1,2] then yields a new List&lt;int&gt;, with Add invoked twice on values read by
            /// the int IValueIO. An empty array yields an empty collection.
            /// </summary>
            public object Read(JsonReader jsonReader, Type enumerableType)
            {
                var elementType = enumerableType.GetGenericArguments()[0];
                var elementIO = ValueIOs.GetValueIO(elementType);
                var collection = CreateGenericCollectionInstance(
                    enumerableType, elementType);

                var fastInvokeMethod = _elementType2FastInvokeHandler.GetValue(
                    elementType, MakeValueForKey);

                while (jsonReader.MoveToNextArrayElement())
                {
                    fastInvokeMethod.Invoke(collection, new object[] { elementIO.Input(jsonReader, elementType) });
                }

                return collection;
            }
            /// <summary>
            /// The Types.CollectionDef definition itself maps to List&lt;T&gt;. Other interfaces
            /// raise JsonException. Concrete types are created by InstanceCreator.
            /// </summary>
            private static object CreateGenericCollectionInstance(
                Type targetType, Type elementType)
            {
                // 映射结构就不支持了，映射的形式太多了，当初缓存又只保存单类型
                if (targetType.GetGenericTypeDefinition() == Types.CollectionDef)
                {
                    return InstanceCreator.NewInstance(Types.ListDef.
                        MakeGenericType(elementType));
                }
                if (targetType.IsInterface)
                {
                    throw new JsonException(string.Format("不支持{0}的序列化！",
                        targetType.FullName));
                }
                return InstanceCreator.NewInstance(targetType);
            }
        }
        #endregion

        #region ArrayList序列化转换器
        /// <summary>
        /// Writes an ArrayList by index through WriteObject. Reading ignores the requested type and
        /// always builds a new ArrayList of untyped elements, which is also how CommonConverter
        /// reads Types.Enumerable.
        /// </summary>
        private sealed class ArrayListConverter : IConverter
        {
            public void Write(JsonWriter jsonWriter, object enumerable)
            {
                var list = (ArrayList)enumerable;
                int i = list.Count;
                jsonWriter.WriteArrayStartToken();
                bool isFirstPair = false;
                for (int j = 0; j < i; j++)
                {
                    if (isFirstPair)
                    {
                        jsonWriter.WritePairSepartorToken();
                    }
                    else
                    {
                        isFirstPair = true;
                    }
                    jsonWriter.WriteObject(list[j]);
                }
                jsonWriter.WriteArrayEndToken();
            }
            public object Read(
                JsonReader jsonReader, Type enumerableType)
            {
                var list = new ArrayList();

                while (jsonReader.MoveToNextArrayElement())
                {
                    list.Add(jsonReader.ReadObject());
                }
                return list;
            }
    
        }
        #endregion
    }
}
