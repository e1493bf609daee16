using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    /// <summary>
    /// 公式变量设计时控制接口
    /// </summary>
    public interface IFormulaVarDesignController : IFormulaVarDao
    {
        /// <summary>
        /// 保存公式变量
        /// </summary>
        /// <remarks>
        /// 没有指定任务的公式变量定义集合，<c>SaveFormulaVar</c>方法会自动为他们指定任务
        /// </remarks>
        /// <param name="taskId"></param>
        /// <param name="vars"></param>
        /// <returns></returns>
        bool SaveFormulaVar(int taskId, ICollection<FormulaVarDefine> vars);
    }
}
