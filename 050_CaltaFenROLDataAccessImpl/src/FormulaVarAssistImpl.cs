/*
 * Implements the formula custom-variable interface by forwarding each call to
 * CustomVariableManagerEx. The methods use the context passed to them, while the context given at
 * construction is only exposed through the Context property.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions.Formula.Variable;

namespace CaltaFen.ROL.DataAccess.Impl
{
    public class FormulaVarAssistImpl : IFormulaVarAssist
    {
        public IContext Context { get; private set; }
        public FormulaVarAssistImpl(IContext context)
        {
            this.Context = context;
        }

        public void InitCustomVariables(IContext context, int taskId, bool isDesign)
        {
            InitCustomVariables(context, taskId, isDesign, false);
        }

        public void InitCustomVariables(IContext context, int taskId, bool isDesign, bool isReset)
        {
            // The variable manager comes from the ROL context of the context passed in, not from
            // the stored Context.
            var vm=CaltaFen.Nep.Context.GetRolContext(context).CustomVariables;
            CustomVariableManagerEx.InitCustomVariables(vm, taskId, isDesign);
        }

        public HashSet<string> GetVarCodesForSetting(IContext context, int taskId, List<int> formulaSchemeIds, List<int> formIds)
        {
            return CustomVariableManagerEx.GetVarCodesForSetting(context, taskId, formulaSchemeIds, formIds);
        }

        public void SetVariablesValues(IContext context, int taskId, Dictionary<string, string> varValues)
        {
            CustomVariableManagerEx.SetVariablesValues(context, taskId, varValues);
        }

        public void SetVariablesValues(IContext context, int taskId, ICollection<CustomerFormulaVar> varValues)
        {
            CustomVariableManagerEx.SetVariablesValues(context, taskId, varValues);
        }

        /// <summary>
        /// Releasing values is done by reinitializing the task's custom variables in non-design
        /// mode with the reset flag set.
        /// </summary>
        public void ReleaseVariableValues(IContext context, int taskId)
        {
            InitCustomVariables(context, taskId, false,true);
        }
    }
}
