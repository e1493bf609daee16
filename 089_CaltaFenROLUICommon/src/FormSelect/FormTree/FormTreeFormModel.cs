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
    /// Form model of the form tree (FormTree.ascx), named by the page that hosts it. A
    /// MsgInitFormTreeForm sent to its name sets the task whose forms it shows and clears the
    /// selection; the "Select" command tells the page, with MsgFormTreeSelect under its name,
    /// which form node was selected. The static getters read the selection by model name.
    /// </summary>
    [ModelAttribute]
    public class FormTreeFormModel : WebForm<IFormTreeFormProvider>
    {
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
            Provider.SelectedItem = null;
        }

        public override void Command()
        {
            if (Provider.CommandName == "Select" && Provider.SelectedItem != null)
            {
                SendMessage(new MsgFormTreeSelect(Provider.SelectedItem, Name));
            }
        }

        private static HtmlTreeItem GetSelectItem(ModelDomain domain, string modelName)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            FormTreeFormModel model = domain[modelName] as FormTreeFormModel;
            if (model == null)
                throw new NullReferenceException("类型转换失败，无法查询到表单树模型" + modelName);
            return model.Provider.SelectedItem;
        }

        /// <summary>
        /// 是否选中了表单
        /// </summary>
        public static bool IsSelectFormCode(ModelDomain domain, string modelName)
        {
            HtmlTreeItem item = GetSelectItem(domain, modelName);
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
