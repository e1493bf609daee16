/*
 * Decides whether the current user may change data that a formula's error explanation touches, and
 * leaves a readable reason in ErrorMsg when not. CanErrorUpdate first looks up the formula
 * definition. A formula whose FormID is zero or less is judged by the upload state of the whole
 * entity in CanUpdateBjgs; any other formula is judged by the state of its one form. Each branch
 * maps the state either to a flat refusal or to a DataAuthority.CanOperateEntity check. The nested
 * GetTitle turns entity keys and form ids into display titles for the messages.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.DataQuery;
using System;
using System.Collections.Generic;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.Nep;


namespace CaltaFen.ROL.FmlRun
{
    public class GetErrorExplainStatus : IGetErrorExplainStatus
    {

        /// <summary>
        /// Bad arguments throw ArgumentException, and a missing upload state throws
        /// NullReferenceException. Every other refusal returns false with ErrorMsg set. A true
        /// result does not clear ErrorMsg, so a message from an earlier call on the same instance
        /// stays in place.
        /// </summary>
        public bool CanErrorUpdate(int taskId, string period, string dataAreaCode, int formId, string entityKey,int fmlid, IContext rolContext)
        {

            if (string.IsNullOrEmpty(entityKey)) {
                throw new ArgumentException("参数有误，实体主代码为空！");
            }

            if (rolContext == null)
            {
                throw new ArgumentException("参数有误，rolcontext为空！");
            }

            FormulaDefine fmlDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaDefine(fmlid);
            if (fmlDefine == null)
            {
                this.ErrorMsg ="公式代码为：" + fmlid.ToString() + " 查询不到对应的公式";
                return false;
            }

            // Titles are built before formId is replaced, so formTitle is looked up from the
            // caller's formId, while the state query below uses the formula's own FormID.
            GetTitle titleObject = new GetTitle(rolContext, taskId, period, dataAreaCode);
            string entityTitle = titleObject.GetEntityTitle(entityKey);
            string formTitle = titleObject.GetFormTitle(formId);

            formId = fmlDefine.FormID;
            // For example, a formula whose FormID is 0 skips the per-form check and is judged at
            // entity level.
            if (formId <= 0) {
                return CanUpdateBjgs(taskId, period, dataAreaCode, entityKey, rolContext);
            }

            // Only the first returned state is examined. A null or empty list is treated as a
            // query failure and thrown, not returned as false.
            List<RolDataState> states = DataUploadManager.Instance.GetFormsState(taskId, period, dataAreaCode, entityKey, new int[] { formId });
            if (states == null || states.Count == 0)
            {
                throw new NullReferenceException("实体 " + entityTitle + " 下的表单 " + formTitle + " 查询" + StaticName.Upload + "状态出错！");
            }
            else
            {
                EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(taskId, rolContext);
                // The task period's start and end dates are passed to every permission check
                // below.
                TaskPeriodDurDefine dura = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
                DateTime endDate = dura.EndDate;
                DateTime startDate = dura.StartDate;

                // Not-uploaded and task-operator states are checked with level 0, while uploaded
                // and any other state use level 5. A confirmed form is refused without any
                // permission check.
                if (states[0] == RolDataState.NotUploaded || states[0] == RolDataState.TaskOperator)
                {
                    if (DataAuthority.CanOperateEntity(rolContext, entityViewDefine, dataAreaCode, entityKey, 0, startDate,endDate))
                        return true;
                    else
                    {
                        this.ErrorMsg = " 对单位 " + entityTitle + " 没有查看权限！";
                        return false;
                    }
                }
                else if (states[0] == RolDataState.UploadConfirmed)//如果是审批状态
                {
                    this.ErrorMsg = " 单位 " + entityTitle + " 下的表单 " + formTitle + " 状态为已" + StaticName.Confirm + "状态！";
                    return false;
                }
                else if (states[0] == RolDataState.Uploaded)
                {
                    if (DataAuthority.CanOperateEntity(rolContext, entityViewDefine, dataAreaCode, entityKey, 5, startDate,endDate))
                        return true;
                    else
                    {
                        this.ErrorMsg = "单位 " + entityTitle + " 下的表单 " + formTitle + " 状态为已" + StaticName.Upload + "状态！用户 " + GetUserName(rolContext) + " 对单位 " + entityTitle + " 没有审批权限！";
                        return false;
                    }
                }
                else//既已上报又已审批.设置为只读
                {
                    if (DataAuthority.CanOperateEntity(rolContext, entityViewDefine, dataAreaCode, entityKey, 5, startDate,endDate))
                        return true;
                    else
                    {
                        this.ErrorMsg = "单位 " + entityTitle + " 已" + StaticName.Upload + "，用户 " + GetUserName(rolContext) + " 对单位 " + entityTitle + " 没有审批权限！";
                        return false;
                    }

                }
            }
         }

        /// <summary>
        /// Converts the generic context to the framework context only to read the user name for
        /// refusal messages.
        /// </summary>
        private static string GetUserName(IContext context)
        {
            Framework.ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserName;
        }

        /// <summary>
        /// 表间公式按单位状态判断是否可以修改
        /// </summary>
        private  bool CanUpdateBjgs(int taskId, string period, string dataAreaCode, string entityKey, IContext rolContext)
        {


            // Mirrors the per-form branches of CanErrorUpdate, but reads the state of the entity
            // as a whole. It uses the same 0 and 5 levels and the same unconditional refusal for
            // the confirmed state.
            RolDataState dsState = DataUploadManager.Instance.GetEntityState(taskId, period, dataAreaCode, entityKey, null);
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(taskId, rolContext);
            GetTitle titleObject = new GetTitle(rolContext, taskId, period, dataAreaCode);
            string entityTitle = titleObject.GetEntityTitle(entityKey);
            TaskPeriodDurDefine dura = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            if (dsState == RolDataState.NotUploaded || dsState == RolDataState.TaskOperator)
            {
                if (DataAuthority.CanOperateEntity(rolContext, entityViewDefine, dataAreaCode, entityKey, 0, dura.StartDate, dura.EndDate))
                    return true;
                else
                {
                    this.ErrorMsg = " 对单位 " + entityTitle + " 没有查看权限！";
                    return false;
                }
            }
            else if (dsState == RolDataState.UploadConfirmed)//如果是审批状态
            {
                this.ErrorMsg = " 单位 " + entityTitle + " 状态为已" + StaticName.Confirm + "状态！";
                return false;
            }
            else//既已上报又已审批.设置为只读
            {
                if (DataAuthority.CanOperateEntity(rolContext, entityViewDefine, dataAreaCode, entityKey, 5, dura.StartDate, dura.EndDate))
                    return true;
                else
                {
                    this.ErrorMsg = "单位 " + entityTitle + " 已" + StaticName.Upload + "，但用户 " + GetUserName(rolContext) + " 对单位 " + entityTitle + " 没有审批权限！";
                    return false;
                }

            }

        }


        /// <summary>
        /// 当前登陆用户不能修改的原因
        /// </summary>
        public string ErrorMsg
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the context, task, period and data area once, so both title lookups share them.
        /// </summary>
        private class GetTitle
        {
            IContext _rolContext;
            int _taskid;
            string _dataAreaCode;
            string _period;

            public GetTitle(IContext rolContext, int taskId, string period, string dataAreaCode)
            {
                this._period = period;
                this._taskid = taskId;
                this._dataAreaCode = dataAreaCode;
                this._rolContext = rolContext;

            }
            public string GetFormTitle(int formId)
            {
                // A form id of zero or less gets a fixed label, and an id with no form definition
                // falls back to the id as text.
                if (formId <= 0) return "表间公式";

                FormDefine form = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
                if (form == null)
                {
                    return formId.ToString();
                }
                return form.Title;
            }

            public string GetEntityTitle(string entityKey)
            {
                // A null or empty key is returned as given. A key missing from the lookup result
                // also falls back to the key itself, so messages show the code when no title is
                // found.
                if (string.IsNullOrEmpty(entityKey)) return entityKey;

                Dictionary<string, string> dCodeDwTitle = CheckCommon.GetAllDwInfoByEntity(new string[] { entityKey },
                   _rolContext, _taskid, _period, _dataAreaCode);
                if (dCodeDwTitle.ContainsKey(entityKey))
                {
                    return dCodeDwTitle[entityKey];
                }

                return entityKey;
            }
        }
    }
}
