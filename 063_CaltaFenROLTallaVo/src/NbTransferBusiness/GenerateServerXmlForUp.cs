/*
 * Server XML generation for upload. When asked, it narrows the client file's entities to the
 * user's choice. It drops entities whose server data is already under audit or that the user
 * cannot write in the task period, and decides whether entities missing on the server are created
 * or logged and skipped. The period's start and end dates are read once in the constructor and
 * reused by every write-permission check. The two Set methods are switches that callers flip after
 * construction and before generation runs. Each filtered entity produces a log entry shown in the
 * UI and stored in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    internal class GenerateServerXmlForUp : GenerateServerXml
    {
        /// <summary>
        /// While true, which is the default, entities whose entity or form data is auditing or
        /// audited are filtered out; SetCanUpdateWhenUpLoad turns that check off.
        /// </summary>
        private bool _canntUpdateWhenUpload = true;
        /// <summary>
        /// Decides in DealNotExistEntitys whether entities unknown to the server are created, or
        /// logged and skipped.
        /// </summary>
        private readonly bool _canUpdateNewEntity;
        private readonly DateTime _toDate;
        private readonly DateTime _fromDate;

        internal GenerateServerXmlForUp(TaltalixSchemeBaseInfo taltalixScheme, string period, string dataArea, string clientXmlPath, List<string> entityKeys,
            string fmdmCode, bool canUpdateNewEntity)
            : base(taltalixScheme, period ,dataArea, clientXmlPath, entityKeys, fmdmCode)
        {
            _canUpdateNewEntity = canUpdateNewEntity;
            // Runs after the base constructor, so _viewController, _taskId and _period are used as
            // it left them; the period bounds read here feed CanWriteEntity.
            TaskPeriodDurDefine taskDur = _viewController.GetTaskPeriodDurDefine(_taskId, _period);
            _toDate = taskDur.EndDate;
            _fromDate = taskDur.StartDate;
        }

        internal void SetCanUpdateWhenUpLoad()
        {
            _canntUpdateWhenUpload = false;
        }
        /// <summary>
        /// When set, CheckEntitys keeps only entities whose DWZDM is in entityKeys; otherwise
        /// entityKeys is not consulted there.
        /// </summary>
        private bool _isOnlyUploadChooseEntitys;
        internal void SetUploadChoosedEntitys()
        {
            _isOnlyUploadChooseEntitys = true;
        }

        /// <summary>
        /// Returns the same list it was given, pruned in place. Example: file entities A, B, C with
        /// keys {A, C} logs and removes B and returns [A, C]; keys {D} removes all three and then
        /// throws.
        /// </summary>
        protected override List<CaltaFen.ROL.DataTransfer.ClientEntityInfo> CheckEntitys(List<string> entityKeys, List<CaltaFen.ROL.DataTransfer.ClientEntityInfo> entityInfoInXml, IContext context)
        {
            // A null or empty entity list is rejected before any filtering, whatever the mode.
            if (entityInfoInXml == null || entityInfoInXml.Count == 0)
            {
                throw new ArgumentException("数据文件中没有任何单位。");
            }
            if (_isOnlyUploadChooseEntitys)
            {
                if (entityKeys == null || entityKeys.Count == 0)
                {
                    throw new ArgumentException("请选择实体。");
                }
                int userId = Context.GetRolContext(context).UserID;
                // A hash set gives constant-time lookups per entity; duplicate keys count once.
                HashSet<string> keysHash = new HashSet<string>(entityKeys);
                // Walks backwards so RemoveAt does not shift entries that are still to be checked.
                for (int i = entityInfoInXml.Count - 1; i >= 0; i--)
                {
                    if (!keysHash.Contains(entityInfoInXml[i].DWZDM))
                    {
                        LogEntityFilterForNotChoosed(entityInfoInXml[i], userId);
                        entityInfoInXml.RemoveAt(i);
                    }
                }
                if (entityInfoInXml.Count == 0)
                {
                    throw new ArgumentException("数据文件中的单位都不在用户选择的单位中。");
                }
            }
            return entityInfoInXml;
        }

        private void LogEntityFilterForNotChoosed(ClientEntityInfo clientEntityInfo, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForNotChoosed, clientEntityInfo.DWZDM), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this , logInfo);
        }

        /// <summary>
        /// Returning true means the entity is filtered out and a reason has been logged; false
        /// means it is kept with its EntityStatus set. The checks run in order: entity audit state,
        /// then each valid form's audit state, then write authority.
        /// </summary>
        protected override bool FilterEntityByAuthority(ServerEntityInfo list, string title, EntityViewDefine entityView, IContext context)
        {
            //检查实体在建模中有写的权限
            string dataSchemeKey;
            // The state is read even when audit filtering is off, because it also sets
            // EntityStatus at the end.
            RolDataState state = DataUploadManager.Instance.GetCurrentState(_taskId,
                entityView.ID, _period, _dataArea, list.DWZDM, out dataSchemeKey);
            if (_canntUpdateWhenUpload)
            {
                //只是上报，才需要将审核中和已审核的过滤掉
                if (state == RolDataState.Audited || state == RolDataState.Audting)
                {
                    int userId = Context.GetRolContext(context).UserID;
                    LogFilterEntityForUploaded(list, title, userId);
                    return true;
                }

                // Any single form in ValidFormIds that is auditing or audited filters the whole
                // entity, logged as a partial upload.
                List<RolDataState> formStates = DataUploadManager.Instance.GetFormsState(_taskId, _period, _dataArea,
                    list.DWZDM, ValidFormIds);
                foreach (RolDataState formState in formStates)
                {
                    if (formState == RolDataState.Audited || formState == RolDataState.Audting)
                    {
                        LogFilterEntityForPartialUploaded(list, title, Context.GetRolContext(context).UserID);
                        return true;
                    }
                }
            }

            // Write authority is checked against the period range from the constructor, so it
            // applies whichever way the audit switch is set.
            if (!DataAuthority.CanWriteEntity(context, entityView, null, list.DWZDM, _fromDate, _toDate))
            {
                int userId = Context.GetRolContext(context).UserID;
                LogFilterEntityForNoWriteAuthority(list, title, userId);
                return true;
            }
            // Only kept entities reach here; the status combines the write-role power with the
            // data state read above.
            list.EntityStatus = ParseEntityStatus.GetEntityStatus(FilterPower.WriteRol, state);
            return false;
        }

        private void LogFilterEntityForNoWriteAuthority(ServerEntityInfo list, string title, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForNoWriteAuthority, list.DWZDM, title), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this , logInfo);
        }

        private void LogFilterEntityForUploaded(ServerEntityInfo list, string title, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForUploaded, list.DWZDM, title), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this , logInfo);
        }

        private void LogFilterEntityForPartialUploaded(ServerEntityInfo list, string title, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForPartialUploaded, list.DWZDM, title), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }

        /// <summary>
        /// With _canUpdateNewEntity set, the missing entity is marked for creation as unsubmitted
        /// and added to sorted; otherwise it is only logged and so left out.
        /// </summary>
        protected override void DealNotExistEntitys(EntitySorted sorted, ServerEntityInfo list, IContext context)
        {
            if(_canUpdateNewEntity)
            {
                //当客户端的实体数据上报到空白工单时创建单位
                list.EntityStatus = ParseEntityStatus.GetEntityStatus(FilterPower.CreateEntity, RolDataState.UnSubmited);
                // Each created entity is added under "1" with a freshly generated order string.
                sorted.AddEntitySortedInfo("1", com.miletra.util.OrderGenerator.NewStringOrder(), list);
                return;
            }
            int userId = Context.GetRolContext(context).UserID;
            LogFilterEntityForCanntUploadNewEntity(list, userId);
        }

        private void LogFilterEntityForCanntUploadNewEntity(CaltaFen.ROL.DataTransfer.ServerEntityInfo list, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.WhenReadHint, ResFilterReason.FilterEntity,
                string.Format(ResFilterReason.FilterEntityForNewEntity, list.DWZDM), _moduleName, userId);
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = true;
            Log(this, logInfo);
        }
    }
}
