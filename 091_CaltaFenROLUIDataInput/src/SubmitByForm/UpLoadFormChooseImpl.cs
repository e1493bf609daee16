/*
 * Chooses which form groups and forms a user may pick for an Upload, Confirm or Reject action. The
 * public parameterless members read Period, AreaCode, EntityKey and OperateType from the chooser's
 * user state and the task id from FormChooseParam, then call the context-taking overloads. Those
 * overloads build master keys, drop hidden groups and forms, query each remaining form's data
 * state, and keep a form only when both its state and the user's permission fit the operate type.
 * A group is listed only when at least one form returned for it survives. FormChooseParam must be
 * set before any call.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataAccess;
using System.Globalization;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.UI.DataInput.SubmitByForm
{
    public class UpLoadFormChooseImpl : IFormChoose
    {
        /// <summary>
        /// Each UserState entry is turned into a string with ToString, so a null entry throws
        /// NullReferenceException before any lookup runs.
        /// </summary>
        public IList<FormDefine> GetAllFormDefines()
        {
            string period = FormChooseParam.FormChooseDomain.UserState["Period"].ToString();
            string areaCode = FormChooseParam.FormChooseDomain.UserState["AreaCode"].ToString();
            string entityKey = FormChooseParam.FormChooseDomain.UserState["EntityKey"].ToString();
            string operateType = FormChooseParam.FormChooseDomain.UserState["OperateType"].ToString();

            return GetAllFormDefines(FormChooseParam.RolContext, TaskId, entityKey, period, areaCode, operateType);
        }


        /// <summary>
        /// Copies every form whose ID, as an invariant-culture string, is not a key of hiddenForms
        /// into formDefines, and returns the matching IDs. Both lists keep the same order, so index
        /// i in one matches index i in the other, and the callers depend on this pairing. An empty
        /// input gives two empty lists.
        /// </summary>
        private List<int> GetFormIdsWithoutHiddenForms(IList<FormDefine> result, Dictionary<string, object> hiddenForms, IList<FormDefine> formDefines)
        {
            List<int> formIds = new List<int>();
            int tmpId;
            foreach (FormDefine form in result)
            {
                tmpId = form.ID;
                if (!hiddenForms.ContainsKey(tmpId.ToString(CultureInfo.InvariantCulture)))
                {
                    formDefines.Add(form);
                    formIds.Add(tmpId);
                } 
            }
            return formIds;
        }

        public IList<FormDefine> GetFormDefinesByGroup(int groupId)
        {
            string period = FormChooseParam.FormChooseDomain.UserState["Period"].ToString();
            string areaCode = FormChooseParam.FormChooseDomain.UserState["AreaCode"].ToString();
            string entityKey = FormChooseParam.FormChooseDomain.UserState["EntityKey"].ToString();
            string operateType = FormChooseParam.FormChooseDomain.UserState["OperateType"].ToString();

            return GetFormDefinesByGroup(FormChooseParam.RolContext, TaskId, entityKey, period, areaCode, operateType, groupId);
        }

        /// <summary>
        /// Filters one group's forms for the operate type using a hiddenForms set built by the
        /// caller, so a loop over many groups computes that set only once.
        /// </summary>
        IList<FormDefine> GetFormDefinesByGroup(IContext context, int taskId, string entityKey, string period, string areaCode, string operateType, int groupId, Dictionary<string, object> hiddenForms)
        {
            IList<FormDefine> tmpResult = UpLoadAllForm.GetAllFormDefinesInGroup(groupId, context);
            IList<FormDefine> formDefines = new List<FormDefine>();

            List<int> tmpFormIds = GetFormIdsWithoutHiddenForms(tmpResult, hiddenForms, formDefines);

            // The loop below pairs the states with tmpFormIds and formDefines by position, so it
            // expects one state per requested ID, in the same order.
            List<RolDataState> tmpStates = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, entityKey, tmpFormIds.ToArray());
            IList<FormDefine> result = new List<FormDefine>();
            int index = 0;
            foreach (RolDataState rolState in tmpStates)
            {
                // operateType is matched case-sensitively. Any value other than Upload, Confirm or
                // Reject adds nothing, which leaves the result empty.
                switch (operateType)
                {
                    // Upload keeps forms saved as input or rejected back, provided the user has
                    // normal form permission. Example: IDs [11, 13] with states [InputSaved,
                    // ReportUploaded] keep only form 11, and only when DataAuthority allows it.
                    case "Upload":
                        if ((rolState == RolDataState.InputSaved || rolState == RolDataState.ReportReject)
                            && DataAuthority.CanOperateForm(context, tmpFormIds[index],(Int32)FormOperation.Normal))
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                    // Confirm needs the uploaded state together with check permission.
                    case "Confirm":
                        if ((rolState == RolDataState.ReportUploaded) && DataAuthority.CanOperateForm(context, tmpFormIds[index], (Int32)FormOperation.Check))
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                    // Reject accepts forms that are uploaded or already confirmed, also under
                    // check permission.
                    case "Reject":
                        if (
                            (rolState == RolDataState.ReportUploaded || rolState == RolDataState.ReportConfirmed)
                            && DataAuthority.CanOperateForm(context, tmpFormIds[index], (Int32)FormOperation.Check)
                            )
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                }
                // index advances for every state, whether it matched or not, so it stays aligned
                // with the parallel lists.
                index++;
            }
            return result;
        }

        /// <summary>
        /// Lists the visible child groups of groupId that hold at least one form fitting the stored
        /// operate type.
        /// </summary>
        public IList<FormGroup> GetFormGroupByGroup(int groupId)
        {
            string period = FormChooseParam.FormChooseDomain.UserState["Period"].ToString();
            string areaCode = FormChooseParam.FormChooseDomain.UserState["AreaCode"].ToString();
            string entityKey = FormChooseParam.FormChooseDomain.UserState["EntityKey"].ToString();
            string operateType = FormChooseParam.FormChooseDomain.UserState["OperateType"].ToString();

            return GetFormGroupByGroup(FormChooseParam.RolContext, TaskId, entityKey, period, areaCode, operateType, groupId);
        }

        /// <summary>
        /// Supplies the context, task id and user state that every parameterless member reads, so
        /// it must be set before those members are called.
        /// </summary>
        public IFormChooseParam FormChooseParam
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the task's form group from the upload form store, without any hidden-form or
        /// state filtering.
        /// </summary>
        public FormGroup GetFormTaskGroup()
        {
            FormGroup taskGroup = UpLoadAllForm.GetFormTaskGroup(TaskId, FormChooseParam.RolContext);
            return taskGroup;
        }

        /// <summary>
        /// Unlike the other parameterless members, this uses the taskId argument instead of
        /// FormChooseParam.TaskId. The other values still come from user state.
        /// </summary>
        public IList<FormGroup> GetAllRootFormGroupInTask(int taskId)
        {
            string period = FormChooseParam.FormChooseDomain.UserState["Period"].ToString();
            string areaCode = FormChooseParam.FormChooseDomain.UserState["AreaCode"].ToString();
            string entityKey = FormChooseParam.FormChooseDomain.UserState["EntityKey"].ToString();
            string operateType = FormChooseParam.FormChooseDomain.UserState["OperateType"].ToString();
            return GetAllRootFormGroupInTask(FormChooseParam.RolContext, taskId, entityKey, period, areaCode, operateType);
        }

        /// <summary>
        /// A private shortcut for FormChooseParam.TaskId, which throws NullReferenceException if
        /// FormChooseParam is unset.
        /// </summary>
        int TaskId
        {
            get 
            { 
                return FormChooseParam.TaskId;
            }
        }

        /// <summary>
        /// 通过上下文得到根级窗体组
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="entityKey"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllRootFormGroupInTask(IContext context, int taskId, string entityKey, string period, string areaCode, string operateType)
        {
            // A null or empty root list returns an empty list at once, skipping master-key and
            // hidden-set construction.
            IList<FormGroup> tmpGroup = UpLoadAllForm.GetAllRootFormGroupByTask(taskId, context);
            if (tmpGroup == null || tmpGroup.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            // Master keys, hidden groups and hidden forms are built once for the whole loop.
            com.miletra.expression.common.NameValueSet masterkeys = new com.miletra.expression.common.NameValueSet(DataInputCommon.CreateMasterKeys(context, taskId, entityKey, period));
            Dictionary<string, object> hiddenGroups = DataInputCommon.GetHiddenGroups(context, masterkeys, areaCode, taskId);
            Dictionary<string, object> hiddenForms = DataInputCommon.GetHiddenForms(context, masterkeys, areaCode, taskId);

            List<FormGroup> result = new List<FormGroup>(tmpGroup.Count);
            IList<FormDefine> tmpAllForms;

            // Each visible group costs one forms query and one state query through
            // GetFormDefinesByGroup. Groups with no eligible form are dropped, so a group
            // disappears when all its forms are hidden or in the wrong state.
            foreach (FormGroup group in tmpGroup)
            {
                if (!hiddenGroups.ContainsKey(group.ID.ToString(CultureInfo.InvariantCulture)))
                {
                    tmpAllForms = GetFormDefinesByGroup(context, taskId, entityKey, period, areaCode, operateType, group.ID, hiddenForms);
                    if (tmpAllForms != null && tmpAllForms.Count != 0)
                    {
                        result.Add(group);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the hidden-form set for a single group and delegates to the private overload.
        /// Callers that loop over groups use that overload directly with one shared set.
        /// </summary>
        public IList<FormDefine> GetFormDefinesByGroup(IContext context, int taskId, string entityKey, string period, string areaCode, string operateType, int groupId)
        {
            com.miletra.expression.common.NameValueSet masterkeys = new com.miletra.expression.common.NameValueSet(DataInputCommon.CreateMasterKeys(context, taskId, entityKey, period));
            Dictionary<string, object> hiddenForms = DataInputCommon.GetHiddenForms(context, masterkeys, areaCode, taskId);
            return GetFormDefinesByGroup(context, taskId, entityKey, period, areaCode, operateType, groupId, hiddenForms);
        }

        /// <summary>
        /// Applies the same hidden-form, state and permission rules as the group overload, but to
        /// every batch form of the task. The two switches are copies, so a rule change must be made
        /// in both.
        /// </summary>
        public IList<FormDefine> GetAllFormDefines(IContext context, int taskId, string entityKey, string period, string areaCode, string operateType)
        {

            IList<FormDefine> tmpResult = UpLoadAllForm.GetAllBatchFormDefines(taskId, context);
            com.miletra.expression.common.NameValueSet masterkeys = new com.miletra.expression.common.NameValueSet(DataInputCommon.CreateMasterKeys(context, taskId, entityKey, period));

            Dictionary<string, object> hiddenForms = DataInputCommon.GetHiddenForms(context, masterkeys, areaCode, taskId);

            IList<FormDefine> formDefines = new List<FormDefine>();
            List<int> tmpFormIds = GetFormIdsWithoutHiddenForms(tmpResult, hiddenForms, formDefines);
            List<RolDataState> tmpStates = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, entityKey, tmpFormIds.ToArray());
            
            IList<FormDefine> result = new List<FormDefine>();
            int index = 0;
            foreach (RolDataState rolState in tmpStates)
            {
                switch (operateType)
                {
                    case "Upload":
                        if ((rolState == RolDataState.InputSaved || rolState == RolDataState.ReportReject)
                            && DataAuthority.CanOperateForm(context, tmpFormIds[index], (Int32)FormOperation.Normal))
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                    case "Confirm":
                        if ((rolState == RolDataState.ReportUploaded) && DataAuthority.CanOperateForm(context, tmpFormIds[index], (Int32)FormOperation.Check))
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                    case "Reject":
                        if (
                            (rolState == RolDataState.ReportUploaded || rolState == RolDataState.ReportConfirmed)
                            && DataAuthority.CanOperateForm(context, tmpFormIds[index], (Int32)FormOperation.Check)
                            )
                        {
                            result.Add(formDefines[index]);
                        }
                        break;
                }
                index++;
            }
            return result;
        }

        public IList<FormGroup> GetFormGroupByGroup(IContext context, int taskId, string entityKey, string period, string areaCode, string operateType, int groupId)
        {
            // Works like GetAllRootFormGroupInTask, but on the child groups that UpLoadAllForm
            // returns for groupId, and returns an empty list when there are none.
            IList<FormGroup> tmpGroup = UpLoadAllForm.GetChildFormGroupInGroup(groupId, context);
            if (tmpGroup == null || tmpGroup.Count == 0)
            {
                return new List<FormGroup>(0);
            }
            // Hidden sets and the per-group form lookup below use the taskId argument.
            com.miletra.expression.common.NameValueSet masterkeys = new com.miletra.expression.common.NameValueSet(DataInputCommon.CreateMasterKeys(context, taskId, entityKey, period));
            Dictionary<string, object> hiddenGroups = DataInputCommon.GetHiddenGroups(context, masterkeys, areaCode, taskId);
            Dictionary<string, object> hiddenForms = DataInputCommon.GetHiddenForms(context, masterkeys, areaCode, taskId);

            List<FormGroup> result = new List<FormGroup>();
            IList<FormDefine> tmpAllForms;

            foreach (FormGroup group in tmpGroup)
            {
                if (!hiddenGroups.ContainsKey(group.ID.ToString(CultureInfo.InvariantCulture)))
                {
                    tmpAllForms = GetFormDefinesByGroup(context, taskId, entityKey, period, areaCode, operateType, group.ID,hiddenForms);
                    if (tmpAllForms != null && tmpAllForms.Count != 0)
                    {
                        result.Add(group);
                    }
                }
            }
            return result;
        }
    }
}
