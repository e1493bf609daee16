using System;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Mapping.Msg;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Form model of the form tree (FormTree.ascx), named by the page that hosts it; its tree
    /// (FormTreeModel) and data set (FormTreeDataSet) are named after it (FormTreeConst). A
    /// MsgInitFormTreeForm sent to its name sets the task whose forms the tree shows and has the
    /// tree load them. The static getters read the form selected in the tree, by model name.
    /// </summary>
    [ModelAttribute]
    public class FormTreeFormModel : WebForm<IFormTreeFormProvider>
    {
        public FormTreeFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            Register<MsgInitFormTreeForm>(OnInitFormTreeForm);
        }

        private void OnInitFormTreeForm(object sender, MsgInitFormTreeForm msg)
        {
            if (msg.FormTreeModelName != Name)
            {
                return;
            }
            Provider.TaskId = msg.TaskId;
            TreeModel tree = Domain[FormTreeConst.GetFormTreeModelName(Name)] as TreeModel;
            if (tree != null)
            {
                tree.Provider.SelectedItem = null;
            }
            FormTreeDataSet dataSet = Domain[FormTreeConst.GetFormTreeDataSetModelName(Name)] as FormTreeDataSet;
            if (dataSet != null)
            {
                dataSet.Reload();
            }
        }

        private static TreeItem GetSelectItem(ModelDomain domain, string modelName)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            TreeModel tree = domain[FormTreeConst.GetFormTreeModelName(modelName)] as TreeModel;
            if (tree == null)
                throw new NullReferenceException("类型转换失败，无法查询到表单树模型" + modelName);
            return tree.Provider.SelectedItem;
        }

        /// <summary>
        /// 是否选中了表单
        /// </summary>
        public static bool IsSelectFormCode(ModelDomain domain, string modelName)
        {
            TreeItem item = GetSelectItem(domain, modelName);
            return item != null && !string.IsNullOrEmpty(item.Key);
        }

        /// <summary>
        /// 选中表单的ID；没有选中表单时抛出异常
        /// </summary>
        public static int GetSelectFormId(ModelDomain domain, string modelName)
        {
            if (!IsSelectFormCode(domain, modelName))
                throw new NullReferenceException("没有选择任何表单");
            return Convert.ToInt32(GetSelectItem(domain, modelName).Key);
        }

        /// <summary>
        /// 选中表单的代码；没有选中表单时抛出异常
        /// </summary>
        public static string GetSelectFormCode(ModelDomain domain, string modelName)
        {
            int formId = GetSelectFormId(domain, modelName);
            FormDefine form = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
            if (form == null)
                throw new NullReferenceException("无法查询到表单" + formId);
            return form.Code;
        }
    }
}
