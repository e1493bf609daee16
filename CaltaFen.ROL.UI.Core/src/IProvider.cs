using System;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 模型的数据提供器：按名称读写与客户端往来的值。
    /// </summary>
    public interface IProvider
    {
        /// <summary>名称对应的值；没有时读出 null。</summary>
        Object this[String key] { get; set; }
    }
}
