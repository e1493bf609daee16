using System;

namespace CaltaFen.ROL.UI.Model.Common
{
    /// <summary>
    /// 标记一个类为模型（或标在模型接口上），模型框架只创建带此标记的类。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public class ModelAttribute : Attribute
    {
    }
}
