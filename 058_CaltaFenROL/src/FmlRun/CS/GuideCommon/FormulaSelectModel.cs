/*
 * Answers the Init action by loading a task's formula schemes and returning, through the provider,
 * an id-to-title dictionary of those the current context may read.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 公式查看模块
    /// </summary>
    public class FormulaSelectModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case ProviderConst.FormulaSelectModelConst.ActionInit: Init(); break;
                default: break;
            }
        }

        /// <summary>
        /// 初始化方案列表
        /// </summary>
        private void Init()
        {
            // The task id must be stored as a boxed int; any other type makes the cast throw.
            var taskId = (int) Provider[ProviderConst.FormulaSelectModelConst.TaskId];
            var schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context)
                .GetAllFormulaSchemeDefines(taskId);

            var tempShemeDefines = new Dictionary<int, string>();
            if (null == schemes || schemes.Count == 0)
            {
                Provider[ProviderConst.FormulaSelectModelConst.FormulaList] = tempShemeDefines;
                return;
            }
            foreach (var f in schemes)
            {
                // Duplicate ids keep the first title seen and unreadable schemes are dropped, so
                // the result can be empty even when schemes exist.
                if (DataAuthority.CanReadScheme(Context, f.ID) && !tempShemeDefines.ContainsKey(f.ID))
                {
                    tempShemeDefines.Add(f.ID, f.Title);
                }
            }

            Provider[ProviderConst.FormulaSelectModelConst.FormulaList] = tempShemeDefines;
        }
    }
}
