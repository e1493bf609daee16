/*
 * Names the concrete provider class for a provider interface and creates providers for models.
 * CreateProvider resolves the class in order: an attribute placed directly on the type, then the
 * type itself. For an unmarked interface nested in a class, it instead looks for a concrete
 * implementation nested in that same class. It returns null, rather than throwing, when nothing
 * creatable is found.
 */
using System;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 标在数据提供器接口上，指明实现该接口、由框架创建的提供器类。
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ModelProviderAttribute : Attribute
    {
        /// <summary>指明提供器类</summary>
        /// <param name="providerType">实现接口的提供器类</param>
        public ModelProviderAttribute(Type providerType)
        {
            ProviderType = providerType;
        }

        /// <summary>提供器类。</summary>
        public Type ProviderType { get; private set; }

        /// <summary>
        /// 创建模型的数据提供器：类型标有 [ModelProvider] 时创建它指明的类，
        /// 类型本身是可创建的类时创建它；未标的接口声明在类中时，创建同在该类中实现它的提供器类
        /// （069 SplitFormsSelect 的 ISplitFormsProvider 与 SplitFormsProvider）；否则为 null。
        /// </summary>
        /// <param name="providerType">模型声明的提供器类型（多为接口）</param>
        public static Object CreateProvider(Type providerType)
        {
            if (providerType == null) throw new ArgumentNullException("providerType");
            // Inherit is false, so only an attribute placed directly on this type counts, not one
            // on a base interface.
            var attributes = (ModelProviderAttribute[])providerType.GetCustomAttributes(typeof(ModelProviderAttribute), false);
            var type = attributes.Length > 0 ? attributes[0].ProviderType : providerType;
            // Nested types of every visibility are searched, and the first concrete implementer
            // found is used; with none, the interface itself stays and leads to null below.
            if (attributes.Length == 0 && providerType.IsInterface && providerType.DeclaringType != null)
            {
                type = Array.Find(providerType.DeclaringType.GetNestedTypes(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic),
                    t => !t.IsAbstract && !t.IsInterface && providerType.IsAssignableFrom(t)) ?? providerType;
            }
            // An attribute naming null, an interface or an abstract class also ends in null.
            if (type == null || type.IsInterface || type.IsAbstract) return null;
            // Passing true allows a non-public parameterless constructor; a class without any
            // parameterless constructor makes this throw.
            return Activator.CreateInstance(type, true);
        }
    }
}
