/*
 * Drives the batch-delete form through three actions that read and write shared Provider slots.
 * TaskCheck only sets an alert when the task's period is closed for entry. EntityCheck narrows the
 * chosen entity keys to those the user may write that are not yet uploaded, and sets warnings
 * about the rest. Submit packs task, period, area, the keys in the SelectEntityKeys slot and the
 * chosen form ids into a BatchDeleteData with a new order string and its own log path, then hands
 * its Delete to Context.AsyncDo. The list Submit uses is whatever EntityCheck last left in that
 * slot.
 */
namespace CaltaFen.ROL.FmlRun.CS.BatchDelete {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaltaFen.ROL.UI.Core;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.ModelDefine.CheckCal;
    using CaltaFen.ROL.StaticNames;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.FmlRun.Common;
    using CaltaFen.Nep;
    using com.miletra.util;
    
    
    public class BatchDeleteFormModel : Model {

        /// <summary>
        /// Every action dereferences this slot, so the task selection must be stored before any
        /// action runs.
        /// </summary>
        public DataInputEntityTreeModel.TaskInfo TaskSelectInfo
        {
            get { return (DataInputEntityTreeModel.TaskInfo)Provider["TaskSelectInfo"]; }
        }

        /// <summary>
        /// Action names not listed here fall through and do nothing.
        /// </summary>
        public override void Action(string name) {
            switch (name) {
                case BatchDeleteFormConst.ActionEntityCheck:
                    EntityCheck();
                    break;
                case BatchDeleteFormConst.ActionSubmit:
                    Submit();
                    break;
                case BatchDeleteFormConst.ActionTaskCheck:
                    TaskCheck();
                    break;
            }
        }

        private void TaskCheck()
        {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            string period = TaskSelectInfo.PeriodKeyData;
            //查询任务是否允许填报
            bool canWrite = ViewDefinitionsManagerFactory
                .NewInstance()
                .GetRuntimeViewController()
                .IsCurrentPeriodCanWrite(taskId, period);
            // A closed period only sets the alert; nothing is blocked in this method.
            if (!canWrite)
            {
                Provider[BatchDeleteFormConst.AlertMessage] = "当前任务在此时期下填报功能关闭，不能进行批量删除操作。";
            }
        }

        private void EntityCheck()
        {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            string period = TaskSelectInfo.PeriodKeyData;
            string dataArea = TaskSelectInfo.DataAreaCode;
            List<string> SelectEntityKeys = (List<string>) Provider[BatchDeleteFormConst.SelectEntityKeys];
            //过滤出有权限的实体
            AuthorityOfDataDic<string, int> dic = FmlRunConstMethod.FilterEntitys(
                Context, SelectEntityKeys.ToArray(), taskId, period, dataArea);
            // Authority 1 selects the writable entities and -1, used below, the ones without write
            // rights; a null result is treated as no writable entity.
            List<string> entityKeys = dic.GetListDataByAuthority(1);
            if (entityKeys == null)
            {
                //所有已选择实体都没有权限
                Provider[BatchDeleteFormConst.AlertMessage] = "所有已选择实体都没有权限进行删除，请重新选择。";
                // The slot is overwritten with null, so a Submit without a new selection carries a
                // null entity list.
                Provider[BatchDeleteFormConst.SelectEntityKeys] = entityKeys;
                return;
            }
            string warning = FmlRunConstMethod.GetNoWriteEntityWarning(dic.GetListDataByAuthority(-1), taskId, Context);
            string notRepotedEntityWarning = string.Empty;
            string dataAreaCode = TaskSelectInfo.DataAreaCode;
            // The returned list drops entities that are already reported, and the out string
            // describes them; the joined warnings replace any earlier alert even when both are
            // empty.
            List<string> filteredEntityKeys = CheckCalInfo.GetUnUpLoadEntitys(entityKeys, taskId, period, dataAreaCode, Context, out notRepotedEntityWarning);
            string msg = warning + notRepotedEntityWarning;
            Provider[BatchDeleteFormConst.AlertMessage] = msg;
            Provider[BatchDeleteFormConst.SelectEntityKeys] = filteredEntityKeys;
        }

        private void Submit() {
            BatchDeleteData Data = new BatchDeleteData {
                TaskId = TaskSelectInfo.TaskId,
                Period = TaskSelectInfo.PeriodKeyData,
                DataAreaCode = TaskSelectInfo.DataAreaCode,
                Entitys = (List<String>)Provider[BatchDeleteFormConst.SelectEntityKeys],
                FormIds = (List<int>)Provider[BatchDeleteFormConst.FormSelectResult],
                Order = OrderGenerator.NewStringOrder()
            };
            // The log path is published to the Provider so the log page can read the same file
            // while the delete runs.
            Data.LogPath = BatchDeleteFormConst.InitLogPath(Data.Order);
            Provider[BatchDeleteFormConst.LogPath] = Data.LogPath;
            Action<IContext> callback = Data.Delete;
            // The delete is handed to AsyncDo rather than called here, so the log file is the way
            // to follow its progress.
            Context.AsyncDo(callback);
        }
    }
}
