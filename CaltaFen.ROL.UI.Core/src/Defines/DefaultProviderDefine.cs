using System;

namespace CaltaFen.ROL.UI.Core.Defines
{
    /// <summary>
    /// ProviderType 为空或 "default" 时使用的提供器定义，没有预先声明的属性。
    /// </summary>
    [Serializable]
    public class DefaultProviderDefine : ProviderDefine
    {
        /// <summary>构造缺省定义</summary>
        public DefaultProviderDefine()
        {
            Name = "default";
        }
    }
}
