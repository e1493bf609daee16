/*
 * Runs one historical-data pickup from a source task period into a destination task period for the
 * given entities and forms. The constructor only stores its inputs. HistoryImport builds a
 * destination condition and a source condition and hands them to a DataPickup together with the
 * filter fields, an upload-state callback, the entity view id and the replace flag. It then
 * records the outcome in TxtInfo and the operation log. TxtInfo is null until HistoryImport has
 * run.
 */
using System;
using System.Collections;
using System.Web;
using System.Xml.Serialization;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Transport;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.Nep.Log;

using System.Collections.Generic;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.ROL.Portal.Modules.Common.Wizard;
using CaltaFen.ROL.UI.Common.CommData;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Binding;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.DataInput;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class HistoryImportWizard : IHistoryImportWizard
    {
        /// <summary>
        /// 当前模型
        /// </summary>
        public Model CurModel { get; set; }

        /// <summary>
        /// 待拾取的实体key
        /// </summary>
        public string[] EntityKeys { get; set; }

        /// <summary>
        /// 需要拾取的表单id
        /// </summary>
        public string[] FormIds { get; set; }

        /// <summary>
        /// 数据上报源任务时期的选择结果
        /// </summary>
        public MsgSourDesTaskSelect TaskSelectResult { get; set; }

        /// <summary>
        /// 是否继填
        /// </summary>
        public bool IsChoose { get; set; }

        /// <summary>
        /// 日志信息
        /// </summary>
        public string TxtInfo { get; private set; }

        /// <summary>
        /// No argument is checked here. A null selection or model only fails inside HistoryImport,
        /// whose catch turns the failure into a failure message.
        /// </summary>
        public HistoryImportWizard(Model curModel, string[] entityKeys, string[] formIds, MsgSourDesTaskSelect taskSelect, bool isChoose)
        {
            CurModel = curModel;
            EntityKeys = entityKeys;
            FormIds = formIds;
            TaskSelectResult = taskSelect;
            IsChoose = isChoose;
        }

        /// <summary>
        /// 历史数据提取
        /// </summary>
        public void HistoryImport()
        {
            // The conditions are created outside the try so the catch can log their Period. If the
            // exception comes before Period is assigned, the log shows the unassigned value.
            DataInputCondition condition = new DataInputCondition();
            DataInputCondition perCondition = new DataInputCondition();
            try
            {
                DataPickup dataPickup = new DataPickup();
                dataPickup.EntityList = EntityKeys;
                dataPickup.FormIdList = FormIds;
                condition.Context = CurModel.Context;

                // Condition holds the destination selection: data area, period and task.
                condition.DataAreaCode = TaskSelectResult.DesTaskSelect.DataAreaCode;
                condition.Period = TaskSelectResult.DesTaskSelect.PeriodKeyData;
                condition.TaskId = TaskSelectResult.DesTaskSelect.TaskId;
                dataPickup.Condition = condition;

                // PerCondition holds the source selection, read from SourTaskSelect.
                perCondition.Context = CurModel.Context;
                perCondition.DataAreaCode = TaskSelectResult.SourTaskSelect.DataAreaCode;
                perCondition.Period = TaskSelectResult.SourTaskSelect.PeriodKeyData;
                perCondition.TaskId = TaskSelectResult.SourTaskSelect.TaskId;
                dataPickup.PerCondition = perCondition;

                // Passed as a callback, so DataPickup decides when and for which entity to check
                // the upload state.
                dataPickup.EntityIsUploaded = EntityIsUploaded;
                // 0 when there is no destination selection or the task has no entity view define.
                dataPickup.EntityViewID = GetEntityViewId(CurModel.Context);
                dataPickup.IsReplaceData = IsChoose;

                // Filter fields are looked up for the destination task, period and area, the same
                // values placed in condition.
                IList<FieldDefine> fieldDefines = new FieldFilterHelper().GetFilterFields(CurModel.Context, condition.TaskId, condition.Period, condition.DataAreaCode);
                dataPickup.FilterFields = fieldDefines;

                string result = dataPickup.Pickup();
                // A null or empty result from Pickup counts as success. Any other text is appended
                // unchanged after the condition summary.
                if (string.IsNullOrEmpty(result))
                {
                    result = "\r\n执行结果：历史数据提取成功!";
                }
                // TxtInfo is the condition summary followed by the result text; after an exception
                // it holds the error text instead.
                TxtInfo = dataPickup.GetConditionInfo();
                TxtInfo += result;

                // The log detail carries the login name, the source period, the destination period
                // and the full TxtInfo.
                WriteLog(LogKind.DataInputPasthistoryPickup, "历史数据提取", string.Format("用户({0}),源时期({1})到目标时期({2})历史数据提取:{3}", Context.GetLoginName(CurModel.Context), perCondition.Period, condition.Period, TxtInfo), GetUserId(CurModel.Context), "批量操作菜单");
            }
            catch (Exception ex)
            {
                // On failure only the exception message is kept; the condition summary is not
                // included.
                TxtInfo = "\r\n执行结果：历史数据提取失败! 异常为:" + ex.Message;
                WriteLog(LogKind.DataInputPasthistoryPickup, "历史数据提取", string.Format("用户({0}),源时期({1})到目标时期({2})历史数据提取: 异常为:{3}", Context.GetLoginName(CurModel.Context), perCondition.Period, condition.Period, ex.Message), GetUserId(CurModel.Context), "批量操作菜单");
            }
        }


        private static int GetUserId(IContext context)
        {
            // The user id comes from the ROL context derived from the model's context.
            ROLContext rol = Context.GetRolContext(context);
            return rol.UserID;
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // The log entry goes through the model context's LogInsideTransaction.
            CurModel.Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }

        private bool EntityIsUploaded(string entity)
        {
            if (TaskSelectResult != null && TaskSelectResult.DesTaskSelect != null)
            {
                int taskId = TaskSelectResult.DesTaskSelect.TaskId;
                RolDataState state = DataUploadManager.Instance.GetEntityState(taskId, TaskSelectResult.DesTaskSelect.PeriodKeyData, TaskSelectResult.DesTaskSelect.DataAreaCode, entity);
                // True only when a destination selection exists and the entity's state there is
                // Submited or Reported. Any other state, or no selection, gives false.
                if (state == RolDataState.Submited || state == RolDataState.Reported)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetEntityViewId(IContext context)
        {
            if (TaskSelectResult != null && TaskSelectResult.DesTaskSelect != null)
            {
                int taskId = TaskSelectResult.DesTaskSelect.TaskId;
                // Returns the view define's ID for the destination task, or 0 below when there is
                // none.
                EntityViewDefine evd = DataInputCommon.GetEntityViewDefine(taskId, context);
                if (evd != null)
                    return evd.ID;

            }
            return 0;
        }
    }
}
