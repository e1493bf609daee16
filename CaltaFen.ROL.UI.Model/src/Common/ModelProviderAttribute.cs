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
    }
}
