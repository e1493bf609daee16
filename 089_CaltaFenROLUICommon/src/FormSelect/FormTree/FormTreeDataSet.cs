using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// The nodes of a form tree: one level, the forms of the task its form model was set to
    /// (key = form ID, title = form title, Tag = form code). Before a task is set the tree is empty.
    /// </summary>
    [ModelAttribute]
    public class FormTreeDataSet : WebTreeDataSet
    {
        public FormTreeDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            FormTreeFormModel formModel = Domain[FormTreeConst.GetFormModelName(Name)] as FormTreeFormModel;
            int taskId = formModel == null ? 0 : formModel.Provider.TaskId;
            if (string.IsNullOrEmpty(ParentId) && taskId > 0)
            {
                IList<FormDefine> forms = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(taskId);
                if (forms != null)
                {
                    foreach (FormDefine form in forms)
                    {
                        TreeItem item = new TreeItem(form.ID.ToString(), form.Title, false);
                        item.Tag = form.Code;
                        yield return item;
                    }
                }
            }
            yield return DataItem.ON_SUCCESS;
        }

        /// <summary>
        /// Has the client load the forms again (the task changed).
        /// </summary>
        public void Reload()
        {
            ReloadEx();
        }
    }
}
