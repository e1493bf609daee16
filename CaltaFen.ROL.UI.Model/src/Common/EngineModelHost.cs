/*
 * Lets the engine, which builds a Core.Model per request, drive a page model derived from
 * Common.Model. The constructor creates the page model and its data provider. Load copies the
 * request's name, postback flag and context onto the page model, then writes the host's provider
 * entries onto matching provider properties. After the command runs, Unload copies every readable
 * provider property back into the host's Provider so it goes out with the answer. Load must
 * therefore come before the command and Unload after it. Origin exposes the wrapped page model to
 * other models.
 */
using System;
using System.Reflection;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 引擎中的页面模型：引擎按请求创建的是 Core.Model，配置项 "UI.Model.类型名" 指向页面模型
    /// （095 CSFormPrinter、091 FormPrinter）时由本类承载它。请求的值写入页面模型的数据提供器，
    /// 命令执行后提供器的值随应答返回；域中的其他模型以 Origin 取到页面模型本身。
    /// </summary>
    public class EngineModelHost : CaltaFen.ROL.UI.Core.Model, CaltaFen.ROL.UI.Core.IModel
    {
        private readonly Model _origin;

        /// <summary>创建 type 的页面模型并按其提供器类型创建数据提供器。</summary>
        public EngineModelHost(Type type)
        {
            // Passing true allows a non-public parameterless constructor; a type that is not a
            // Common.Model makes the cast throw.
            _origin = (Model)Activator.CreateInstance(type, true);
            // For Model<TProvider> this builds the provider from [ModelProvider] when none exists
            // yet.
            _origin.CreateProvider();
        }

        public override void Load()
        {
            _origin.Name = Name;
            _origin.IsPostBack = IsPostBack;
            _origin.Context = Context;
            var provider = _origin.Provider;
            // A page model without a provider has no values to receive, and the host's entries are
            // then ignored.
            if (provider == null) return;
            foreach (System.Collections.DictionaryEntry entry in Provider)
            {
                // Keys must be strings for this cast; lookup is case-sensitive and covers public
                // instance properties only.
                var property = provider.GetType().GetProperty((String)entry.Key, BindingFlags.Public | BindingFlags.Instance);
                // Values are not converted: an entry holding the string "5" for an int property is
                // skipped, while null is passed to any writable property.
                if (property != null && property.CanWrite && (entry.Value == null || property.PropertyType.IsInstanceOfType(entry.Value)))
                {
                    property.SetValue(provider, entry.Value, null);
                }
            }
        }

        public override void Unload()
        {
            var provider = _origin.Provider;
            if (provider == null) return;
            foreach (var property in provider.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because GetValue would need index arguments.
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    // Every readable property is written back, changed or not, overwriting an
                    // entry of the same name.
                    Provider[property.Name] = property.GetValue(provider, null);
                }
            }
        }

        T CaltaFen.ROL.UI.Core.IModel.Origin<T>()
        {
            // Gives the page model when it is a T, otherwise default(T), which is null for
            // reference types.
            return _origin is T ? (T)(object)_origin : default(T);
        }
    }
}
