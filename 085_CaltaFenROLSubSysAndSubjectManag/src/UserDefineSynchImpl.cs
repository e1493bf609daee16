/*
 * Replays the operation history recorded during a multi-stage deployment import against the local
 * subsystem, subject and apply-state data. GetAllTables lists the four tables to import (ZXT, KM,
 * SYS_APPLYSTATE, SYS_SUBJECTINFO), each with the always-true filter "WHERE 1=1", so every row is
 * taken; its argument is ignored. AfterImportData receives records grouped first by operation-type
 * number, then by table name, as serialized strings. It turns each string back into a key/value
 * dictionary and dispatches on the operation type and table name to ApplyManager,
 * ApplyStateManager, SubSystemManager, SubjectManager or SubjectInfoManager. The keys it reads
 * (ENUMCODE, PERIOD, APPLYKIND, CODE, TASKID, ISAPPLIED, DATALINKID) are the ones
 * EnumOperationHistoryManager writes. Delete records are held back and run in a second pass after
 * every other operation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 用户定义的数据表导入扩展包.
    /// </summary>
    public class UserDefineSynchImpl : IUserDefineSynchronization
    {
        /// <summary>
        /// Gets the tables.返回需导入的数据表名称及条件
        /// </summary>
        /// <param name="para">未使用</param>
        /// <returns>Dictionary 包含zxt，km</returns>
        /// <remarks>spec: 0600-00-05</remarks>
        public Dictionary<string, string> GetAllTables(object para)
        {
            //确定ZXT和KM的数据归并方式与时期无关,将kn,zxt归并
            return new Dictionary<string, string>
                {
                    { "ZXT", "WHERE 1=1" },
                    { "KM", "WHERE 1=1" },
                    { "SYS_APPLYSTATE", "WHERE 1=1" },
                    { "SYS_SUBJECTINFO", "WHERE 1=1" },
                };
        }

        /// <summary>
        /// [接口可用] 导入数据前的操作.
        /// </summary>
        /// <param name="para">联动删除后的参数.</param>
        /// <returns>返回是否进行下一步操作.</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public bool BeforeImportData(object para)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 应用子系统或专题操作
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="keyValue">枚举值</param>
        private void MSDOperateType_Apply(IContext context, Dictionary<string, string> keyValue)
        {
            // The ENUMCODE, PERIOD and APPLYKIND keys are written by InsertEnumItem; a record
            // without one of them throws KeyNotFoundException, which AfterImportData rethrows.
            string enumCode = keyValue["ENUMCODE"];
            string period = keyValue["PERIOD"];
            // APPLYKIND was stored as the enum's numeric byte value turned into a string, and
            // Enum.Parse accepts numeric strings, so a stored "1" comes back as the member whose
            // value is 1.
            ApplyKind applyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValue["APPLYKIND"]);

            ApplyManager applyManager = new ApplyManager();
            // Only the SubSystem and Subject kinds are handled; any other parsed value leaves the
            // record without effect.
            if (applyKind == ApplyKind.SubSystem)
            {
                applyManager.ApplySubSystem(context, enumCode, period);
            }
            else if (applyKind == ApplyKind.Subject)
            {
                applyManager.ApplySubject(context, enumCode, period);
            }
        }

        /// <summary>
        /// 撤消子系统或专题操作.
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="keyValue">枚举值</param>
        private void MSDOperateType_Unapply(IContext context, Dictionary<string, string> keyValue)
        {
            // Mirrors MSDOperateType_Apply, reading the same three keys but calling the unapply
            // methods for the same enum code and period.
            string enumCode = keyValue["ENUMCODE"];
            string period = keyValue["PERIOD"];
            ApplyKind applyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValue["APPLYKIND"]);
            ApplyManager applyManager = new ApplyManager();
            // As in the apply handler, a kind other than SubSystem or Subject does nothing.
            if (applyKind == ApplyKind.SubSystem)
            {
                applyManager.UnapplySubSystem(context, enumCode, period);
            }
            else if (applyKind == ApplyKind.Subject)
            {
                applyManager.UnapplySubject(context, enumCode, period);
            }
        }

        /// <summary>
        /// 添加删除的子系统或专题枚举.
        /// </summary>
        /// <param name="context">IContext.</param>
        /// <param name="keyValue">枚举值.</param>
        private void MSDOperateType_Delete_Enum(IContext context, Dictionary<string, string> keyValue)
        {
            // Only the enum code and kind are read; PERIOD is not used because the whole subsystem
            // or subject definition is removed, not the data of one period.
            string enumCode = keyValue["ENUMCODE"];
            ApplyKind applyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValue["APPLYKIND"]);
            if (applyKind == ApplyKind.SubSystem)
            {
                ISubSystemManager sc = new SubSystemManager(context);
                sc.DeleteSubSystem(enumCode);
            }
            else if (applyKind == ApplyKind.Subject)
            {
                ISubjectManager sc = new SubjectManager(context);
                sc.DeleteSubject(enumCode);
            }
        }

        /// <summary>
        /// 删除子系统或专题数据
        /// </summary>
        /// <param name="context">IContext.</param>
        /// <param name="keyValue">枚举值</param>
        private void MSDOperateType_Delete_DataDelete(IContext context, Dictionary<string, string> keyValue)
        {
            // A DataDelete record carries no APPLYKIND, since InsertDataDeleteItem writes only
            // ENUMCODE and PERIOD, so deletion goes through ApplyManager by code and period alone.
            string enumCode = keyValue["ENUMCODE"];
            string period = keyValue["PERIOD"];
            ApplyManager applyManager = new ApplyManager();
            applyManager.DeleteApplyData(context,enumCode,period);
        }

        /// <summary>
        /// [接口可用] 导入数据后的操作.
        /// </summary>
        /// <param name="para">导入后的操作参数.</param>
        /// <returns>返回是否成功</returns>
        /// <remarks>spec: 0600-01-02,0600-03-06</remarks>
        public bool AfterImportData(Dictionary<int, Dictionary<string, IList<string>>> para)
        {
            // A null or empty batch counts as success and nothing is replayed.
            if (para == null || para.Count < 1)
            {
                return true;
            }

            // The current context is read once and shared by every handler that runs in this call.
            IContext context = AppUtils.CurrentContext;

            // Collects the Delete group so it can be replayed after all other groups, whatever
            // order the dictionary enumerates them in.
            Dictionary<int, Dictionary<string, IList<string>>> dicTmp = new Dictionary<int, Dictionary<string, IList<string>>>();

            try
            {
                foreach (var item in para)
                {
                    // The integer key is turned into its decimal string and parsed back as
                    // MSDOperateType. A number with no matching member still parses and then
                    // matches no case below, so its records are skipped.
                    MSDOperateType currentType = (MSDOperateType)Enum.Parse(typeof(MSDOperateType), item.Key.ToString());

                    // 删除操作最后进行
                    if (currentType == MSDOperateType.Delete)
                    {
                        // Keys of the input dictionary are unique, so this Add cannot meet a
                        // duplicate key.
                        dicTmp.Add(item.Key,item.Value);
                        continue;
                    }
                    // The non-delete groups run in the enumeration order of the input dictionary.
                    // Within each group, only the table names with a body below produce an action.
                    switch (currentType)
                    {
                        #region 添加操作
                        case MSDOperateType.Add:
                            foreach (var subItem in item.Value)
                            {
                                foreach (var str in subItem.Value)
                                {
                                    // A new EnumOperationHistrory is created only to call
                                    // TryParseStr, which rebuilds the key/value pairs serialized
                                    // by the history manager.
                                    Dictionary<string, string> keyValues =
                                        new EnumOperationHistrory().TryParseStr(str);
                                    switch (subItem.Key)
                                    {
                                        case "Enum":
                                            break;
                                        case "DataDelete":
                                            break;
                                        case "SYS_APPLYSTATE":
                                            // Only SYS_APPLYSTATE adds are replayed. The define is
                                            // rebuilt from CODE, APPLYKIND, TASKID, PERIOD and
                                            // ISAPPLIED; the stored ID is not read.
                                            ApplyStateDefine applyStateAdd = new ApplyStateDefine();
                                            applyStateAdd.Code = keyValues["CODE"];
                                            applyStateAdd.ApplyKind =
                                                (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValues["APPLYKIND"]);
                                            // TASKID was written with Int32.ToString, so
                                            // Int32.Parse reverses it; an empty or non-numeric
                                            // value throws and stops the import.
                                            applyStateAdd.TaskId = Int32.Parse(keyValues["TASKID"]);
                                            applyStateAdd.Period = keyValues["PERIOD"];
                                            // ISAPPLIED was written with Boolean.ToString as
                                            // "True" or "False"; Convert.ToBoolean parses those
                                            // without regard to case.
                                            applyStateAdd.IsApplied = Convert.ToBoolean(keyValues["ISAPPLIED"]);

                                            IApplyStateManager asm = new ApplyStateManager();
                                            asm.AddApplyState(applyStateAdd);
                                            break;
                                        case "SYS_SUBJECTINFO":
                                            break;
                                    }
                                }
                            }

                            break;
                        #endregion

                        #region 编辑操作
                        case MSDOperateType.Edit:
                            foreach (var subItem in item.Value)
                            {
                                foreach (var str in subItem.Value)
                                {
                                    Dictionary<string, string> keyValues =
                                        new EnumOperationHistrory().TryParseStr(str);
                                    switch (subItem.Key)
                                    {
                                        case "Enum":
                                            break;
                                        case "DataDelete":
                                            break;
                                        case "SYS_APPLYSTATE":
                                            // Built the same way as the add case, but passed to
                                            // UpdateApplyState so the existing apply state is
                                            // changed instead of a new one being added.
                                            ApplyStateDefine applyStateEdit = new ApplyStateDefine();
                                            applyStateEdit.Code = keyValues["CODE"];
                                            applyStateEdit.ApplyKind =
                                                (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValues["APPLYKIND"]);
                                            applyStateEdit.TaskId = Int32.Parse(keyValues["TASKID"]);
                                            applyStateEdit.Period = keyValues["PERIOD"];
                                            applyStateEdit.IsApplied = Convert.ToBoolean(keyValues["ISAPPLIED"]);

                                            IApplyStateManager asm = new ApplyStateManager();
                                            asm.UpdateApplyState(applyStateEdit);
                                            break;
                                        case "SYS_SUBJECTINFO":
                                            break;
                                    }
                                }
                            }

                            break;
                        #endregion

                        #region 应用子系统或专题操作
                        case MSDOperateType.Apply:
                            foreach (var subItem in item.Value)
                            {
                                foreach (var str in subItem.Value)
                                {
                                    Dictionary<string, string> keyValues =
                                        new EnumOperationHistrory().TryParseStr(str);

                                    switch (subItem.Key)
                                    {
                                        case "Enum":
                                            // Apply records act only on the "Enum" table. The
                                            // apply handler runs through
                                            // Context.UsingAnotherUserDoAction with the
                                            // "adminoperation" name and the parsed pairs.
                                            Context.UsingAnotherUserDoAction<Dictionary<string, string>>(
                                                    context, "adminoperation", MSDOperateType_Apply, keyValues);
                                            break;
                                        case "DataDelete":
                                            break;
                                        case "SYS_APPLYSTATE":
                                            break;
                                        case "SYS_SUBJECTINFO":
                                            break;
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region 撤消子系统或专题操作
                        case MSDOperateType.UnApply:
                            foreach (var subItem in item.Value)
                            {
                                foreach (var str in subItem.Value)
                                {
                                    Dictionary<string, string> keyValues =
                                        new EnumOperationHistrory().TryParseStr(str);

                                    switch (subItem.Key)
                                    {
                                        case "Enum":
                                            // Same pattern as Apply, sending "Enum" records to the
                                            // unapply handler.
                                            Context.UsingAnotherUserDoAction<Dictionary<string, string>>(
                                                    context, "adminoperation", MSDOperateType_Unapply, keyValues);
                                            break;
                                        case "DataDelete":
                                            break;
                                        case "SYS_APPLYSTATE":
                                            break;
                                        case "SYS_SUBJECTINFO":
                                            break;
                                    }
                                }
                            }
                            break;
                            #endregion
                    }
                }

                //删除的操作放置于后面进行 
                foreach (var item in dicTmp)
                {
                    // dicTmp was filled only with the Delete group, so this check passes for every
                    // entry it holds.
                    MSDOperateType currentType = (MSDOperateType)Enum.Parse(typeof(MSDOperateType), item.Key.ToString());
                    if (currentType != MSDOperateType.Delete)
                    {
                        continue;
                    }
                    foreach (var subItem in item.Value)
                    {
                        foreach (var str in subItem.Value)
                        {
                            Dictionary<string, string> keyValues =
                                new EnumOperationHistrory().TryParseStr(str);
                            switch (subItem.Key)
                            {
                                // Deleting an enum removes the subsystem or subject definition
                                // itself, while a DataDelete record removes its applied data for
                                // one period; both run through the "adminoperation" helper.
                                case "Enum":
                                    Context.UsingAnotherUserDoAction<Dictionary<string, string>>(
                                        context, "adminoperation", MSDOperateType_Delete_Enum, keyValues);
                                    break;
                                case "DataDelete":
                                    Context.UsingAnotherUserDoAction<Dictionary<string, string>>(
                                        context, "adminoperation", MSDOperateType_Delete_DataDelete, keyValues);
                                    break;
                                case "SYS_APPLYSTATE":
                                    // An apply state is deleted by code, kind and period, so
                                    // TASKID, ISAPPLIED and ID are not needed here.
                                    string enumCode = keyValues["CODE"];
                                    ApplyKind applyKind = (ApplyKind)Enum.Parse(typeof(ApplyKind), keyValues["APPLYKIND"]);
                                    string period = keyValues["PERIOD"];
                                    IApplyStateManager asm = new ApplyStateManager();
                                    asm.DeleteApplyState(enumCode,applyKind,period);
                                    break;
                                case "SYS_SUBJECTINFO":
                                    // A subject-info record is deleted by its data link id alone;
                                    // LINKFIELDS is ignored.
                                    int dataLinkId = Int32.Parse(keyValues["DATALINKID"]);
                                    ISubjectInfoManager sim = new SubjectInfoManager();
                                    sim.DeleteSubjectInfo(dataLinkId);
                                    break;
                            }
                        }
                    }
                }
            }
            //出现异常，导入操作终止进行后续操作
            catch (Exception)
            {
                // The caught exception is rethrown unchanged with its stack trace, so any step
                // that fails ends the whole call and the true below is not returned. Steps that
                // ran before the failure are not undone here.
                throw;
            }
            return true;
        }
    }
}
