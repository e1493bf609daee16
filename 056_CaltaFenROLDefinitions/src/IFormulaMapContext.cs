/*
 * Declares a contract that holds a read-write IContext as RolContext.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    public interface IFormulaMapContext
    {
        /// <summary>
        /// 获取或设置上下文
        /// </summary>
        IContext RolContext { get; set; }
    }
}
