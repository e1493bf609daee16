/*
 * Model behind a multi-select form picker: it reads inputs from the provider, asks
 * FormSelectHelper for groups and forms, and writes the results back to the provider. OnLoad loads
 * the task's groups and the forms of the selected or first group. ReloadForms refreshes the forms
 * after the group changes, GetSelected resolves stored codes, and Submit sends the chosen codes as
 * an MSGFormSelected message. An InitFormSelectException during helper setup becomes the
 * provider's State text instead of an error.
 */
using System;
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [ModelAttribute()]
    public class MutilSelectFormModel :
        Model<IMultiSelectFormProvider>,
        IMutilSelectFormModel
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            this.LoadData();
        }

        #region 内部实现

        public void LoadData()
        {
            // A task id of 0 or less stops loading with a prompt in State, leaving groups and
            // forms unset.
            if (base.Provider.TaskId <= 0)
            {
                base.Provider.State = "请选择任务";
                return;
            }

            FormSelectHelper helper;
            try
            {
                // A helper is built per call from the provider's entity, period and area.
                // AuthorityOptionConvertUtil runs inside the try, so an unset option also ends up
                // as State text.
                helper = new FormSelectHelper(
                   base.Context,
                   this.AuthorityOptionConvertUtil(),
                   base.Provider.EntityKey,
                   base.Provider.Period,
                   base.Provider.AreaCode);
            }
            catch (InitFormSelectException e)
            {
                base.Provider.State = e.Message;
                return;
            }

            base.Provider.FormGroups =
                helper.GetGroupsWithFormInTask(base.Provider.TaskId, true);

            // A selected group ID of 0 or less means no group is chosen. The forms then come from
            // the first group, or stay unset when the task has no groups.
            if (base.Provider.SelectedFormGroupId <= 0)
            {
                if (base.Provider.FormGroups.Length > 0)
                {
                    //如果未选定分组且存在分组信息，读取第一个分组下的表单信息
             base.Provider.FormInfos =
              helper.GetAllFormsInGroup(base.Provider.FormGroups[0].ID,base.Provider.TaskId);
                }
            }
            else
            {
                //如果选定分组，读取选中的分组下的表单信息
           base.Provider.FormInfos =
            helper.GetAllFormsInGroup(base.Provider.SelectedFormGroupId, base.Provider.TaskId);
            }

        }
        #endregion

        #region IMutilSelectFormModel 成员

        public void Submit()
        {
            // Codes are joined with semicolons and the trailing one is trimmed, so codes A and B
            // send "A;B". With nothing selected, the message carries a null SelectedForm.
            if (base.Provider.SelectedFormInfos.Length > 0)
            {
                string str = string.Empty;
                foreach (FormClientInfo item in base.Provider.SelectedFormInfos)
                {
                    str += item.Code + ";";
                }

                this.SendMessage(new MSGFormSelected(
                    str.TrimEnd(new char[] { ';' })));
            }
            else
            {
                this.SendMessage(new MSGFormSelected());
            }
        }

        public void ReloadForms()
        {
            FormSelectHelper helper;
            try
            {
                helper = new FormSelectHelper(
                   base.Context,
                   this.AuthorityOptionConvertUtil(),
                   base.Provider.EntityKey,
                   base.Provider.Period,
                   base.Provider.AreaCode); 
            }
            catch (InitFormSelectException e)
            {
                base.Provider.State = e.Message;
                return;
            }

            base.Provider.FormInfos =
                helper.GetAllFormsInGroup(base.Provider.SelectedFormGroupId, base.Provider.TaskId);
        }

        public void GetSelected()
        {
            FormSelectHelper helper;
            try
            {
                helper = new FormSelectHelper(
                   base.Context,
                   this.AuthorityOptionConvertUtil(),
                   base.Provider.EntityKey,
                   base.Provider.Period,
                   base.Provider.AreaCode);
            }
            catch (InitFormSelectException e)
            {
                base.Provider.State = e.Message;
                return;
            }

            base.Provider.SelectedFormInfos =
                helper.GetSelectedFormsByCodes(base.Provider.TaskId,base.Provider.SelectedForm);
        }

        #endregion

        /// <summary>
        /// Maps the provider's option 1, 2 and 3 to None, OneDimension and MultipDimension; any
        /// other value throws InitFormSelectException.
        /// </summary>
        private AuthorityOptions AuthorityOptionConvertUtil()
        {
            if (this.Provider.AuthorityOption == 1)
            {
                return AuthorityOptions.None;
            }
            else if (this.Provider.AuthorityOption == 2)
            {
                return AuthorityOptions.OneDimension;
            }
            else if (this.Provider.AuthorityOption == 3)
            {
                return AuthorityOptions.MultipDimension;
            }
            else
            {
                throw new InitFormSelectException("需要设置AuthorityOption!");
            }
        }
    }
}
