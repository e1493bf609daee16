/*
 * Extends the task selector so that each task change also sends the client the task's full scheme
 * list, or a request to clear it, and then re-applies the current scheme. Tree filtering uses the
 * task groups configured for the module, and the value -1 means no filter.
 */
using System;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.EntityTree.Msg;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Salve;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    public class TaskSelectProviderEx : TaskSelectProvider, ITaskSelectProviderEx
    {
        public string AllSchemeList { get; set; }

        public bool ClearAllScheme { get; set; }
    }

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public partial class TaskSelectExModel : TaskSelectModelBase<ITaskSelectProviderEx>
    {
        public TaskSelectExModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope) { }

        /// <summary>
        /// The base handling runs first. A non-empty scheme string is then pushed to AllSchemeList,
        /// while an empty or null one sets ClearAllScheme instead; SchemeChange runs in both cases.
        /// </summary>
        protected override void TaskChange(TaskDefine currentTask)
        {
            base.TaskChange(currentTask);

            object currentScheme;
            string schemeString;
            GetAllSchemeInfo(currentTask, out schemeString, out currentScheme);
            
            if (!string.IsNullOrEmpty(schemeString))
            {
                this.Provider.AllSchemeList = schemeString;
            }
            else
            {
                this.Provider.ClearAllScheme = true;
            }

            SchemeChange(currentScheme);
        }

        /// <summary>
        /// 加载树形时，过滤树节点功能---主要应用于参数设置部分
        /// 无参数设置时，加载全部任务
        /// </summary>
        protected override string[] GetFilterGroupNames()
        {
            string taskGroup = string.Empty;
            bool isSetGroup = CaltaFen.ROL.UI.Common.Wizard.ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out taskGroup);
            // Example: a configured value "A;B" yields two group names, while "-1" falls back to
            // the base filter.
            if (isSetGroup && taskGroup != "-1")
            {
                return taskGroup.Split(';');
            }
            else
            {
                return base.GetFilterGroupNames();
            }
        }
    }
}
