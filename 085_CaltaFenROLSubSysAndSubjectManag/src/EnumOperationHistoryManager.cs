using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 枚举历史记录
    /// </summary>
    public class EnumOperationHistoryManager
    {
        private readonly ModelDomain _domain;

        /// <summary>
        /// The history store is fetched once per instance, when it is created.
        /// </summary>
        private readonly MultiStageDeploy.DataManage.IEnumOperationHistoryManager _historyManager =
            MSDManagerFactory.GetDataManageInstance().EnumOperationHistoryManager;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domain">The domain</param>
        public EnumOperationHistoryManager(ModelDomain domain)
        {
            _domain = domain;
        }

        /// <summary>
        /// 插入连接
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <param name="enumCode">The enum code.</param>
        /// <param name="period">The period.</param>
        /// <param name="applyKind">The apply kind.</param>
        /// <returns>插入成功返回true,否则返回false</returns>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8003011302</spec>
        public bool InsertEnumItem(
           MSDOperateType operationType,
           string enumCode,
           string period,
           ApplyKind applyKind)
        {
            // Outside a multi-stage deployment entity nothing is recorded and false is returned,
            // which is the same result as a failed insert.
            if (!CommonMethod.IsMsdEntity(_domain))
            {
                return false;
            }
            EnumOperationHistrory enumOption = new EnumOperationHistrory();
            // The operation type is stored as a byte; on import it is parsed back as the
            // dictionary key in AfterImportData.
            enumOption.OperationType = (byte)operationType;
            // TABLENAME selects the branch on replay, so "Enum", "DataDelete", "SYS_APPLYSTATE"
            // and "SYS_SUBJECTINFO" must match the case labels in UserDefineSynchImpl.
            enumOption.TABLENAME = "Enum";
            enumOption.AddKeyValue("ENUMCODE", enumCode);
            enumOption.AddKeyValue("PERIOD", period);
            // The kind is stored as its numeric value, for example "0" rather than the member
            // name; replay parses it back with Enum.Parse.
            enumOption.AddKeyValue("APPLYKIND", ((byte)applyKind).ToString());
            return _historyManager.Insert(enumOption);
        }

        /// <summary>
        /// 插入连接
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <param name="enumCode">The enum code.</param>
        /// <param name="period">The period.</param>
        /// <returns>插入成功返回true,否则返回false</returns>
        public bool InsertDataDeleteItem(
           MSDOperateType operationType,
           string enumCode,
           string period)
        {
            if (!CommonMethod.IsMsdEntity(_domain))
            {
                return false;
            }
            EnumOperationHistrory enumOption = new EnumOperationHistrory();
            enumOption.OperationType = (byte)operationType;
            // No APPLYKIND is recorded, because the data delete on replay does not read one.
            enumOption.TABLENAME = "DataDelete";
            enumOption.AddKeyValue("ENUMCODE", enumCode);
            enumOption.AddKeyValue("PERIOD", period);
            return _historyManager.Insert(enumOption);
        }

        /// <summary>
        /// 插入连接
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <param name="applyStateDefine">The apply state define.</param>
        /// <returns>插入成功返回true,否则返回false</returns>
        /// <spec>request &amp; review &amp; codecomplete -> 8003011302</spec>
        /// <spec>request &amp; design &amp; review &amp; codecomplete -> 8004010402</spec>
        public bool InsertApplyState(MSDOperateType operationType, ApplyStateDefine applyStateDefine)
        {
            if (!CommonMethod.IsMsdEntity(_domain))
            {
                return false;
            }
            EnumOperationHistrory enumOption = new EnumOperationHistrory();
            enumOption.OperationType = (byte)operationType;
            enumOption.TABLENAME = "SYS_APPLYSTATE";
            // The ID is recorded, but replay builds a new state from CODE, APPLYKIND, TASKID,
            // PERIOD and ISAPPLIED and ignores ID.
            enumOption.AddKeyValue("ID", applyStateDefine.ID.ToString());
            enumOption.AddKeyValue("CODE", applyStateDefine.Code);
            enumOption.AddKeyValue("APPLYKIND", ((byte)applyStateDefine.ApplyKind).ToString());
            enumOption.AddKeyValue("TASKID", applyStateDefine.TaskId.ToString());
            enumOption.AddKeyValue("PERIOD", applyStateDefine.Period);
            enumOption.AddKeyValue("ISAPPLIED", applyStateDefine.IsApplied.ToString());
            return _historyManager.Insert(enumOption);
        }

        /// <summary>
        /// 插入连接
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <param name="subjectInfoDefine">The subject info define.</param>
        /// <returns>插入成功返回true,否则返回false</returns>
        /// <spec>request &amp; review &amp; codecomplete -> 8003011301</spec>
        public bool InsertSubjectInfo(MSDOperateType operationType, SubjectInfoDefine subjectInfoDefine)
        {
            if (!CommonMethod.IsMsdEntity(_domain))
            {
                return false;
            }
            EnumOperationHistrory enumOption = new EnumOperationHistrory();
            enumOption.OperationType = (byte)operationType;
            enumOption.TABLENAME = "SYS_SUBJECTINFO";
            // Replay reads only DATALINKID, and only for deletes.
            enumOption.AddKeyValue("DATALINKID", subjectInfoDefine.DataLinkId.ToString());
            enumOption.AddKeyValue("LINKFIELDS", subjectInfoDefine.LinkFields);
            return _historyManager.Insert(enumOption);
        }
    }
}
