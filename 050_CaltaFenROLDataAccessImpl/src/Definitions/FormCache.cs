using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    /// <summary>
    /// 表达式引擎分析的缓存数据
    /// </summary>
    public class FormCache : global::CaltaFen.ROL.Definitions.Expression.FormCache
    {
        /// <summary>
        /// 初始化表达式上下文
        /// </summary>
        public FormCache(IRunTimeViewController controller, FormDefine formDefine)
            : base(controller, formDefine)
        {
        }
    }
}
