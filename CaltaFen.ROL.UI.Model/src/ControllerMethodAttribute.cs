using System;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 标记控制器（如 DataInputController）中可由页面脚本调用的方法。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ControllerMethodAttribute : Attribute
    {
    }
}
