using System;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 域中的一个模型实例。
    /// </summary>
    public interface IModel
    {
        /// <summary>模型实例名。</summary>
        String Name { get; }

        /// <summary>模型的数据提供器。</summary>
        IProvider Provider { get; }

        /// <summary>取模型实例本身，以它实现的接口 T 的形式。</summary>
        T Origin<T>();
    }
}
