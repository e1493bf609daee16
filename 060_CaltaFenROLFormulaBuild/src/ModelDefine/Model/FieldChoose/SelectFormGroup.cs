/*
 * Fills and handles the form group drop-down of the field chooser. When a MsgFormGroupTabChange
 * message arrives, it reads the task ID from user state, loads the task's root form groups and
 * each root's direct children, and renders them as option elements into the provider's
 * SelectItems. When the client sends the selChange command, it broadcasts a MsgFormGroupChange
 * carrying the chosen group ID, converted to an integer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose
{
    [Model]
    public class SelectFormGroup : WebForm<ISelectFormGroupProvider>
    {
        #region Form生命周期事件

        public SelectFormGroup(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            // The option list is built only when a tab change message arrives, not during load.
            Register<MsgFormGroupTabChange>(GetFormGroup);
        }

        public override void Command()
        {
            // Any other command name is ignored.
            if (Provider.CommandName == "selChange")
            {
                SendMessage(new MsgFormGroupChange(Convert.ToInt32(Provider.selFormGroup)));
            }
        }

        #endregion

        #region 事件监听

        protected void GetFormGroup(object sender, MsgFormGroupTabChange msg)
        {
            IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            // 根据用户选择的任务，获取该任务下的表单分组
            object taskId;
            // The task ID must already be stored in user state under FieldTaskId; without it the
            // method throws before any group is read.
            if (!Domain.UserState.TryGetValue("FieldTaskId", out taskId))
            {
                throw new Exception("没有传入任务");
            }
            int intTaskId = Convert.ToInt32(taskId);

            IList<FormGroup> parentGroups = dataOperation.GetRootFormGroup(intTaskId);

            IList<FormGroup> childGroup = new List<FormGroup>();
            foreach (FormGroup parentGroup in parentGroups)
            {
                // Only one level below each root is read, so groups nested deeper do not appear in
                // the list.
                IList<FormGroup> groups = dataOperation.GetChildFormGroups(parentGroup.ID);
                foreach (FormGroup group in groups)
                {
                    childGroup.Add(group);
                }
            }
            StringBuilder groups_html = new StringBuilder();
            // All roots are written first and all children after them, so a child is not placed
            // next to its parent; titles are HTML-encoded before being written into the markup.
            foreach (FormGroup item in parentGroups)
            {
                groups_html.Append("<option value='").Append(item.ID).Append("' >");
                groups_html.Append(HttpUtility.HtmlEncode(item.Title)).Append("</option>");
            }

            foreach (FormGroup item in childGroup)
            {
                groups_html.Append("<option value='").Append(item.ID).Append("' >");
                groups_html.Append(HttpUtility.HtmlEncode(item.Title)).Append("</option>");
            }
            Provider.SelectItems = groups_html.ToString();
        }

        #endregion
    }
}
