using System;

namespace CaltaFen.ROL.UI.Core.Client
{
    /// <summary>
    /// 域：一次请求中一同处理的一组模型，以及要在其上执行的表达式。
    /// </summary>
    [Serializable]
    public class Domain
    {
        /// <summary>域名。</summary>
        public String Name { get; set; }

        /// <summary>要执行的表达式，如 "模型名.命令"，多个以分号分隔。</summary>
        public String Expressions { get; set; }

        /// <summary>域中的模型。</summary>
        public Model[] Models { get; set; }
    }
}
