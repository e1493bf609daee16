using CaltaFen.ROL.DataAccess.Functions.Complex;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
    /// <summary>未找到复杂函数定义时引发的异常。</summary>
    internal sealed class DA_DefinitionNotFoundException : ComplexDefinitionNotFoundException
    {
        /// <summary>初始化一个未找到定义异常的实例。</summary>
        /// <param name="defineAbout">定义的类别。</param>
        /// <param name="defineName">定义的名称。</param>
        public DA_DefinitionNotFoundException(string defineAbout, string defineName)
            : base(string.Format("未找到{0}定义：{1}", defineAbout, defineName))
        {
        }
    }
}
