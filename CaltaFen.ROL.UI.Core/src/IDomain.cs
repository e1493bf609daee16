using System;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 一同处理的一组模型：按实例名或类型查找模型与其数据提供器，读取请求的用户数据。
    /// </summary>
    public interface IDomain
    {
        /// <summary>域名。</summary>
        String Name { get; }

        /// <summary>按实例名查找模型，找不到返回 null。</summary>
        IModel FindModel(String name);

        /// <summary>查找第一个实现 T 的模型，找不到返回 null。</summary>
        IModel FindModel<T>();

        /// <summary>按实例名取模型的数据提供器，找不到返回 null。</summary>
        IProvider FindProvider(String name);

        /// <summary>读取请求的用户数据，没有时返回 null。</summary>
        Object GetUserData(String key);

        /// <summary>以 sender（模型实例名）的名义把消息交给以 messageName 接收它的方法。</summary>
        void SendMessage(String sender, String messageName, Object message);
    }
}
