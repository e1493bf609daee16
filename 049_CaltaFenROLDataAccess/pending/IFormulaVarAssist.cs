using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.Formula.Variable;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 公式变量的辅助接口：初始化任务的自定义变量、设置和释放变量值
    /// </summary>
    public interface IFormulaVarAssist
    {
        IContext Context { get; }

        void InitCustomVariables(IContext context, int taskId, bool isDesign);

        void InitCustomVariables(IContext context, int taskId, bool isDesign, bool isReset);

        HashSet<string> GetVarCodesForSetting(IContext context, int taskId, List<int> formulaSchemeIds, List<int> formIds);

        void SetVariablesValues(IContext context, int taskId, Dictionary<string, string> varValues);

        void SetVariablesValues(IContext context, int taskId, ICollection<CustomerFormulaVar> varValues);

        void ReleaseVariableValues(IContext context, int taskId);
    }
}
