using System;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 域对其中模型的访问：实例名与数据提供器。
    /// </summary>
    public interface IDomainModel
    {
        /// <summary>模型实例名。</summary>
        String Name { get; }

        /// <summary>模型的数据提供器。</summary>
        Object ProviderObject { get; }
    }
}
