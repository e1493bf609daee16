/*
 * Converts between model providers and the page's JSON. Define emits a model's current provider
 * values together with its getter and setter scripts. For a command, Apply writes the posted
 * values and command fields into the target provider, and ApplyOthers writes values posted for
 * other models. The caller takes Values snapshots before the command; Answer then reports only the
 * properties that changed afterwards, together with the domain's scripts. The shared Serializer
 * round-trips object-typed members that hold product classes by tagging them with "$type".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CaltaFen.ROL.UI.Model.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型与页面脚本（$.m）之间的往来：页面上模型的定义（提供器的值与 [ModelScriptGetter]、
    /// [ModelScriptSetter] 脚本），页面发来的命令（__MODEL、__COMMAND、__ARGS、__PROVIDER 表单项，
    /// 及页面上其他模型的值 __MODELS），
    /// 以及命令的应答（各模型变了的提供器值与域的 BeforeScript、AfterScript）。
    /// </summary>
    public static class ModelScript
    {
        /// <summary>命令所发往的模型的实例名。</summary>
        public const String ModelField = "__MODEL";

        /// <summary>命令名，放入提供器的 CommandName。</summary>
        public const String CommandField = "__COMMAND";

        /// <summary>命令参数，放入提供器的 CommandArgs。</summary>
        public const String ArgsField = "__ARGS";

        /// <summary>页面请被动加载（PassiveLoadData）的模型首次加载时所带的表单项（此时 __PROVIDER 为它的取值脚本所取的值）。</summary>
        public const String LoadField = "__LOAD";

        /// <summary>页面关闭（离开）时所发的表单项：页面的模型随之离开它们的域。</summary>
        public const String CloseField = "__CLOSE";

        /// <summary>页面送回的提供器属性值（JSON 对象）。</summary>
        public const String ProviderField = "__PROVIDER";

        /// <summary>页面上其他模型送回的值（JSON 对象：实例名 → 提供器属性值）。</summary>
        public const String ModelsField = "__MODELS";

        /// <summary>
        /// Looping references are omitted instead of throwing; while reading, JSON nested deeper
        /// than 32 levels throws.
        /// </summary>
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MaxDepth = 32,
            ContractResolver = new TypedObjectResolver()
        });

        /// <summary>
        /// A member typed object that holds a class of the product (095 PanelDefine.Tag: the block's QueryBlockItem)
        /// goes to the page with its class ("$type") and comes back from the page as that class, as the code casts it
        /// (095 QueryWorkspace.FindQueryBlock reads the panels the page keeps). Lists, dictionaries and plain values
        /// go as they are, and come back as the site's JSON gives them (JsonObject: an object a JsonObject, an array
        /// an ArrayList), as the code reads them (095 QueryBlockItemService.ItemToBlock casts the block's own Tag to
        /// Dictionary&lt;string, object&gt;).
        /// </summary>
        private sealed class TypedObjectResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                // Only members declared as Object get the converter; members of a concrete type
                // serialize as usual.
                if (property.PropertyType == typeof(Object)) property.Converter = new TypedObjectConverter();
                return property;
            }
        }

        private sealed class TypedObjectConverter : JsonConverter
        {
            private const String TypeKey = "$type";

            public override Boolean CanConvert(Type objectType)
            {
                return objectType == typeof(Object);
            }

            public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
            {
                // The value's runtime type is not Object, so the converter does not re-enter for
                // the value itself, only for its own Object-typed members.
                var token = JToken.FromObject(value, serializer);
                // Only object-shaped tokens are tagged, with the full type name first, so a class
                // X.Item gives {"$type":"X.Item",...}.
                if (Typed(value.GetType()) && token is JObject) ((JObject)token).AddFirst(new JProperty(TypeKey, value.GetType().FullName));
                token.WriteTo(writer);
            }

            public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                var value = token as JObject;
                // Only this assembly is searched, and an unknown name gives null instead of
                // throwing.
                var type = value == null || value[TypeKey] == null ? null : typeof(ModelScript).Assembly.GetType((String)value[TypeKey], false);
                // Untagged tokens, unknown names and names failing Typed all become JsonObject
                // values.
                if (type == null || !Typed(type)) return Types.JsonObject.FromToken(token);
                // The tag is removed so ToObject does not treat it as a member.
                value.Remove(TypeKey);
                return value.ToObject(type, serializer);
            }

            /// <summary>a class of the product (its assembly), not a list or dictionary</summary>
            private static Boolean Typed(Type type)
            {
                // Collection classes count as untyped even inside this assembly, so they
                // round-trip as plain JSON.
                return type.Assembly == typeof(ModelScript).Assembly && type.IsClass && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type);
            }
        }

        /// <summary>
        /// 在页面定义模型的脚本：$.m.define(实例名, {provider: 值, getters: {...}, setters: {...}});
        /// </summary>
        public static String Define(Common.Model model)
        {
            var getters = new List<String>();
            var setters = new List<String>();
            foreach (var property in ProviderProperties(model))
            {
                // Each entry's key is a quoted JSON string; the newline before the closing brace
                // keeps a script that ends in a line comment from swallowing the brace.
                var getter = Script<ModelScriptGetterAttribute>(model, property);
                if (getter != null)
                    getters.Add(JsonConvert.ToString(property.Name) + ":function(){" + getter.Script + "\n}");
                var setter = Script<ModelScriptSetterAttribute>(model, property);
                if (setter != null)
                    setters.Add(JsonConvert.ToString(property.Name) + ":function(value){" + setter.Script + "\n}");
            }
            // Result, for example:
            // $.m.define("Tree",{provider:{"A":1},getters:{"A":function(){return
            // 1;\n}},setters:{}});
            return "$.m.define(" + JsonConvert.ToString(model.Name) + ",{provider:" + Values(model).ToString(Formatting.None)
                + ",getters:{" + String.Join(",", getters) + "},setters:{" + String.Join(",", setters) + "}});";
        }

        /// <summary>
        /// 提供器可读属性的值（JSON）；不能转为 JSON 的属性略去。
        /// </summary>
        public static JObject Values(Common.Model model)
        {
            var values = new JObject();
            var provider = model.Provider;
            if (provider == null) return values;
            foreach (var property in ProviderProperties(model))
            {
                // Properties without a public getter are left out.
                if (property.GetGetMethod() == null) continue;
                try
                {
                    var value = property.GetValue(provider, null);
                    // Null becomes an explicit JSON null, so the page still receives the key.
                    values[property.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
                }
                catch (Exception)
                {
                    // 值不能读或不能转为 JSON（如窗口、数据连接），页面看不到它
                }
            }
            return values;
        }

        /// <summary>
        /// 把页面送来的值写入提供器：命令名、参数写入 CommandName、CommandArgs，
        /// 其余按属性名转换为属性的类型后写入（只写可写的属性）。
        /// </summary>
        public static void Apply(Common.Model model, String command, String args, String providerJson)
        {
            var provider = model.Provider;
            if (provider == null) return;
            // Empty input yields only the command fields; invalid JSON, or JSON that is not an
            // object, makes Parse throw.
            var values = String.IsNullOrEmpty(providerJson) ? new JObject() : JObject.Parse(providerJson);
            // These keys override same-named keys in the posted JSON; providers without such
            // properties simply skip them in Write.
            values["CommandName"] = command;
            values["CommandArgs"] = args;
            Write(provider, values);
        }

        /// <summary>
        /// 把页面上其他模型送来的值写入域中这次请求的同名模型（命令在域中读它们，如 077 ServerManager、
        /// TargetServer 读树模型的 SelectedItem）；发命令的模型 model 除外。earlier 为 true 时也写入上次请求
        /// 留在域中的模型（被动加载的模型首次加载时，页面所在域的其他模型的值：095 查询面板的块读工作区所保存的面板）。
        /// </summary>
        public static void ApplyOthers(ModelDomain domain, Common.Model model, String modelsJson, Boolean earlier = false)
        {
            if (String.IsNullOrEmpty(modelsJson)) return;
            foreach (var pair in JObject.Parse(modelsJson))
            {
                // The name lookup prefers models created in this request over earlier ones.
                var other = domain[pair.Key];
                // The sender is excluded because Apply already wrote its values; earlier models
                // are skipped unless earlier is true, and values that are not objects are ignored.
                if (other != null && other != model && other.Provider != null && (earlier || !domain.FromEarlierRequest(other)) && pair.Value is JObject)
                    Write(other.Provider, (JObject)pair.Value);
            }
        }

        private static void Write(Object provider, JObject values)
        {
            foreach (var pair in values)
            {
                var property = provider.GetType().GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                // Unknown names, read-only properties, properties without a public setter, and
                // indexers are skipped silently.
                if (property == null || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0) continue;
                // A value that cannot convert, such as "abc" for an int, throws and stops the
                // remaining writes for this provider.
                property.SetValue(provider, pair.Value.Type == JTokenType.Null ? null : pair.Value.ToObject(property.PropertyType, Serializer), null);
            }
        }

        /// <summary>
        /// 命令的应答：{models: {实例名: {变了的属性: 值}}, script: 域的 BeforeScript 与 AfterScript}。
        /// before 为命令前各模型提供器的值。
        /// </summary>
        public static String Answer(IEnumerable<Common.Model> models, IDictionary<Common.Model, JObject> before, ModelDomain domain)
        {
            var changed = new JObject();
            foreach (var model in models)
            {
                JObject old;
                // Without a snapshot, old stays null and every current value is reported as
                // changed.
                before.TryGetValue(model, out old);
                var diff = new JObject();
                foreach (var pair in Values(model))
                {
                    JToken oldValue = old == null ? null : old[pair.Key];
                    // With before {"A":1,"B":[1]} and now {"A":1,"B":[1,2]}, diff is {"B":[1,2]};
                    // keys that have disappeared are not reported.
                    if (oldValue == null || !JToken.DeepEquals(oldValue, pair.Value)) diff[pair.Key] = pair.Value;
                }
                // Models with no changes are left out of the answer entirely.
                if (diff.Count > 0) changed[model.Name] = diff;
            }
            var answer = new JObject();
            answer["models"] = changed;
            // Joined in the order Before, Window, After, with null parts treated as empty.
            answer["script"] = (domain.BeforeScript ?? "") + (domain.WindowScript ?? "") + (domain.AfterScript ?? "");
            return answer.ToString(Formatting.None);
        }

        private static IEnumerable<PropertyInfo> ProviderProperties(Common.Model model)
        {
            var provider = model.Provider;
            if (provider == null) yield break;
            foreach (var property in provider.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0) yield return property;
            }
        }

        /// <summary>
        /// 提供器属性的值是否由页面给出：有 [ModelScriptGetter] 脚本，或提供器的接口只读它（都无 set）。
        /// </summary>
        public static Boolean FromPage(Common.Model model, PropertyInfo property)
        {
            // A getter on the property, its accessors or an interface property is enough.
            if (Script<ModelScriptGetterAttribute>(model, property) != null) return true;
            var read = false;
            foreach (var face in model.Provider.GetType().GetInterfaces())
            {
                var faceProperty = face.GetProperty(property.Name);
                if (faceProperty == null) continue;
                // Any interface that declares a setter for the property decides false at once,
                // even when another interface only reads it.
                if (faceProperty.CanWrite) return false;
                read = true;
            }
            // False also when no interface declares the property at all.
            return read;
        }

        /// <summary>The page's option that a property's getter gives ("return this.options['X'];": X); null for another getter or none.</summary>
        internal static String OptionOf(Common.Model model, PropertyInfo property)
        {
            var getter = Script<ModelScriptGetterAttribute>(model, property);
            // The whole script must match: "return this.options['pageSize'];" gives "pageSize",
            // while double quotes or any extra code give null.
            var option = getter == null ? null : System.Text.RegularExpressions.Regex.Match(getter.Script, @"^\s*return\s+this\.options\['(\w+)'\]\s*;?\s*$");
            return option != null && option.Success ? option.Groups[1].Value : null;
        }

        /// <summary>属性（或它的访问器，或它所实现的接口属性）上的脚本标记。</summary>
        private static T Script<T>(Common.Model model, PropertyInfo property) where T : Attribute
        {
            // The concrete property comes first, so its attribute wins over one on an interface.
            var candidates = new List<PropertyInfo> { property };
            foreach (var face in model.Provider.GetType().GetInterfaces())
            {
                var faceProperty = face.GetProperty(property.Name);
                if (faceProperty != null) candidates.Add(faceProperty);
            }
            foreach (var candidate in candidates)
            {
                // Only public accessors are checked; missing ones come back null and are skipped.
                foreach (MemberInfo member in new MemberInfo[] { candidate, candidate.GetGetMethod(), candidate.GetSetMethod() })
                {
                    var attribute = member == null ? null : (T)Attribute.GetCustomAttribute(member, typeof(T), true);
                    if (attribute != null) return attribute;
                }
            }
            return null;
        }
    }
}
