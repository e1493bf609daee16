/*
 * Static helpers shared by the data-state DAOs. They build IN-list SQL fragments and normalise the
 * period and area codes stored with each record. After DataStateRecordDao inserts state records,
 * it calls WriteLog and then MsdReject. WriteLog resolves each record's unit through the entity
 * table, writes one operation log inside the transaction and sends a notice grouped by unit.
 * MsdReject gathers rejected records per linked server, and RejectImmediately pushes each server's
 * rows to that server's rejection web service, logging per-server failures instead of throwing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.DataState.DataUploadManageImpl;

namespace CaltaFen.ROL.DataState.Dao
{
    static class DaoUtil
    {
        /// <summary>
        /// Area code returned by TransferDefaultAreaCode for any input, so records written and read
        /// through DataStateRecordDao carry area code "0".
        /// </summary>
        private const string DefaultAreaCode = "0";

        /// <summary>
        /// Builds a simple-access object from the given context and returns its SQL text for the
        /// task's master entities in that period unchanged.
        /// </summary>
        internal static string GetEntityQueryString(IContext context, int taskId, string period)
        {
            ISimpleAccess smp = DefaultDataAccessProvider.NewSimpleAccess(context);
            return smp.GetMasterEntitiesQuerySql(taskId, period);
        }
        /// <summary>
        /// 拼接根据数据分区查询的SQL语句
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="tableAlias"></param>
        /// <param name="filedName"></param>
        /// <returns></returns>
        internal static string GenerateAreaWhereSql(List<int> valueList, String tableAlias, String filedName)
        {
            StringBuilder strSql = new StringBuilder();
            // Upper bound on the values in one IN list; longer lists are split into several IN
            // lists joined by OR.
            const int Max = 1000;
            // A null or empty list is rejected here; without this check the loop would never run
            // and the result would be the bare fragment "()".
            if (valueList == null || valueList.Count <= 0)
            {
                throw new Exception("sql语句中in范围不能为空。");
            }
            int j = 0;
            strSql.Append("(");
            // Example with 2500 values, field F and no alias: "(F in (v1,…,v1000) or F in
            // (v1001,…,v2000) or F in (v2001,…,v2500))".
            while (j < valueList.Count)
            {
                // j is a multiple of Max at the start of every pass after the first, so OR is
                // placed before every IN list except the first.
                if (j >= Max)
                {
                    strSql.Append(" or ");
                }
                // The alias is optional; when given, it qualifies the column as alias.field.
                if (String.IsNullOrEmpty(tableAlias))
                {
                    strSql.Append(filedName);
                }
                else
                {
                    strSql.Append(tableAlias);
                    strSql.Append(".");
                    strSql.Append(filedName);
                }
                strSql.Append(" in (");
                // Both counters advance together: i caps this chunk at Max, while j carries the
                // position across chunks.
                for (int i = 0; j < valueList.Count && i < Max; i++, j++)
                {
                    strSql.Append(valueList[j]);
                    strSql.Append(",");
                }
                // Drops the trailing comma; each chunk holds at least one value because the outer
                // loop only runs while values remain.
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
            }
            // The outer parentheses keep the OR-joined lists as one condition when a caller
            // appends it after AND, as Delete(int, List<String>) does.
            strSql.Append(")");
            return strSql.ToString();
        }
        /// <summary>
        /// 拼接根据数据分区查询的SQL语句
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="filedName"></param>
        /// <returns></returns>
        internal static string GenerateAreaWhereSql(List<int> valueList, String filedName)
        {
            // Same as the alias form with an empty alias, so only the bare field name is written.
            return GenerateAreaWhereSql(valueList, String.Empty, filedName);
        }
        /// <summary>
        /// 拼接根据字符串值查询的SQL语句
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="tableAlias"></param>
        /// <param name="filedName"></param>
        /// <returns></returns>
        internal static string GenerateAreaWhereSql(List<String> valueList, String tableAlias, String filedName)
        {
            // Same chunking and OR joining as the integer overload, but each value is written as a
            // quoted string literal.
            StringBuilder strSql = new StringBuilder();
            const int Max = 1000;
            if (valueList == null || valueList.Count <= 0)
            {
                throw new Exception("sql语句中in范围不能为空。");
            }
            int j;
            j = 0;
            strSql.Append("(");
            while (j < valueList.Count)
            {
                if (j >= Max)
                {
                    strSql.Append(" or ");
                }
                if (String.IsNullOrEmpty(tableAlias))
                {
                    strSql.Append(filedName);
                }
                else
                {
                    strSql.Append(tableAlias);
                    strSql.Append(".");
                    strSql.Append(filedName);
                }
                strSql.Append(" in (");
                for (int i = 0; j < valueList.Count && i < Max; i++, j++)
                {
                    strSql.Append("'");
                    // Values are inlined as literals: null becomes '' and each single quote is
                    // doubled, e.g. it's becomes 'it''s'.
                    strSql.Append((valueList[j] ?? String.Empty).Replace("'", "''"));
                    strSql.Append("'");
                    strSql.Append(",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
            }
            strSql.Append(")");
            return strSql.ToString();
        }
        /// <summary>
        /// 拼接根据数据分区查询的SQL语句
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="filedName"></param>
        /// <returns></returns>
        internal static string GenerateAreaWhereSql(List<String> valueList, String filedName)
        {
            // Same as the alias form with an empty alias.
            return GenerateAreaWhereSql(valueList, String.Empty, filedName);
        }
        /// <summary>
        /// 转换分区编码
        /// </summary>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        internal static string TransferDefaultAreaCode(String areaCode)
        {
            // Ignores areaCode and returns DefaultAreaCode for every call.
            return DefaultAreaCode;
        }

        /// <summary>
        /// 转换时期编码
        /// </summary>
        /// <param name="period"></param>
        /// <returns></returns>
        private static string NullPeriod = "null";
        /// <summary>
        /// A null or empty period maps to the text "null" from NullPeriod; any other value passes
        /// through, so Insert and Read store and match the same text for a missing period.
        /// </summary>
        internal static string TransferNullPeriodCode(String period)
        {
            if (!String.IsNullOrEmpty(period))
            {
                return period;
            }
            return NullPeriod;
        }
        /// <summary>
        /// 记录数据状态操作日志并发送通知
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="insertRecords"></param>
        /// <param name="context"></param>
        internal static void WriteLog(String userId, int taskId, String period, String areaCode, List<InsertRecord> insertRecords, IContext context)
        {
            // Nothing is logged or sent for a null or empty list.
            if (insertRecords == null || insertRecords.Count <= 0)
            {
                return;
            }
            String operate = string.Empty;
            // The operation label is taken from the first record's DataState only; any state other
            // than uploaded, confirmed or rejected gets the unknown-operation label.
            switch ((RolDataState)insertRecords[0].DataState)
            {
                case RolDataState.Uploaded:
                    operate = "数据" + StaticName.Upload;
                    break;
                case RolDataState.Confirmed:
                    operate = "数据" + StaticName.Confirm;
                    break;
                case RolDataState.Rejected:
                    operate = "数据" + StaticName.Return;
                    break;
                default:
                    operate = "未知" + StaticName.Upload + "操作";
                    break;
            }
            String title = String.Format("用户 {0} 进行了 {1} 操作。", userId, operate);

            // Task and data area may come back null; the message then uses placeholder titles
            // instead of failing.
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            DataAreaDefine dataArea = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController().QueryDataAreaByCode(areaCode);
            // PeriodWrapper supplies a readable period title; when that title is empty, the raw
            // period string is shown instead.
            com.miletra.period.PeriodWrapper pw = new com.miletra.period.PeriodWrapper(period);


            StringBuilder msg = new StringBuilder();
            msg.Append(String.Format("任务：【{0}】，时期：【{1}】，数据分区：【{2}】，", task == null ? "未知任务" : task.Title, String.IsNullOrEmpty(pw.toTitleString()) ? period : pw.toTitleString(),
                dataArea == null ? "未知分区" : dataArea.Title));

            // Groups forms per unit for the notice: each unit met in the records gets one list,
            // which is filled with the forms of its form-level records.
            Dictionary<UnitsInfo, List<FormDefine>> unitsInfoFromRecords = new Dictionary<UnitsInfo, List<FormDefine>>();

            // The entity table for this task, period and area resolves each record's EntityKey to
            // a row whose caption names the unit.
            using (IEntityTable entityTable = DataUploadManageUtil.GetEntityTable(context, taskId, period, areaCode, false))
            {
                foreach (InsertRecord record in insertRecords)
                {
                    IDataRow dataRow = entityTable.FindByEntityKey(record.EntityKey);
                    // An EntityKey that is missing from the entity table aborts the whole call
                    // with DataStateException, before any log or notice is written.
                    if (dataRow == null)
                    {
                        throw new DataStateException("记录数据" + StaticName.Upload + "日志错误：为定义的实体主键：" + record.EntityKey);
                    }


                    UnitsInfo unitInfo = new UnitsInfo(dataRow);

                    if (!unitsInfoFromRecords.TryGetValue(unitInfo, out List<FormDefine> unitInfoForms))
                    {
                        unitInfoForms = new List<FormDefine>();
                        unitsInfoFromRecords.Add(unitInfo, unitInfoForms);
                    }
                    
                    if (record.FormId == 0)//如果表单是0则代表操作的是整个单位
                    {
                        msg.Append(String.Format("单位：【{0}】 ，", dataRow.RowCaption));
                        // A whole-unit record sets OpUnit on the UnitsInfo built for this record
                        // and adds no form.
                        unitInfo.OpUnit = true;
                    }
                    else
                    {
                        // The form is looked up by id; an unknown id shows as a placeholder title
                        // in the message, and the lookup result is still added to the unit's form
                        // list.
                        FormDefine form = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(record.FormId);
                        msg.Append(String.Format("单位：【{0}】，表单：【{1}】，", dataRow.RowCaption, form == null ? "未知表单" : form.Title));
                        unitInfoForms.Add(form);
                    }
                }

            }
            // Every appended segment ends with a full-width comma, so removing the last character
            // trims the final separator.
            msg.Remove(msg.Length - 1, 1);

            // The log entry's user id comes from the ROL context, while userId appears only in the
            // title text.
            LogInfo logUpload = LogUtils.NewLogInfo(LogKind.Operation, title, msg.ToString(), Context.GetRolContext(context).UserID, "数据" + StaticName.Upload);
            // Written with LogInsideTransaction, whereas sync failures in RejectImmediately use
            // LogOutsideTransaction.
            context.LogInsideTransaction(logUpload);

            NoticeSender ns = new NoticeSender();
            // The notice receives the first record's state together with the units and forms
            // grouped above.
            ns.SendNotice(context, (RolDataState)(insertRecords[0].DataState), task, pw, dataArea, unitsInfoFromRecords);
        }

        /// <summary>
        /// Relative path of the rejection service; MakeUrl appends it to each linked server's URL.
        /// </summary>
        private const String ServicePath = "MultiStageWebService/MSDReject.asmx";
        /// <summary>
        /// 驳回即时同步权限
        /// </summary>
        internal static void MsdReject(IContext context, String userid, int taskid, String period, String dataAreaCode, IEnumerable<InsertRecord> records)
        {
            // Returns at once when multi-stage deployment is not enabled.
            if (!MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
            {
                //未启用多级部署
                return;
            }
            int rejectState = 8;  //驳回状态为 8
            // One DataTable per linked server id, holding the rejection rows bound for that
            // server.
            Dictionary<int, DataTable> dataRejectImmediately = new Dictionary<int, DataTable>();
            foreach (InsertRecord record in records)
            {
                // Only rejected records are forwarded; records in any other state are skipped.
                if (record.DataState != rejectState)
                {
                    continue;
                }
                String entityKey = record.EntityKey;
                int linkedServerId = GetEntityLinkedServerId(entityKey);
                // Entities with no linked server (-1) or linked to the local server are not
                // forwarded.
                if (linkedServerId < 0 || linkedServerId == MSDManagerFactory.GetDataManageInstance().LocalServer.ID)
                {
                    continue;
                }
                if (!dataRejectImmediately.ContainsKey(linkedServerId))
                {
                    dataRejectImmediately.Add(linkedServerId, GetDataTable());
                }
                DataRow dataRow = dataRejectImmediately[linkedServerId].NewRow();

                #region 构建数据
                // Values are set by column index in the order GetDataTable defines; ID and TIME
                // are sent as 0, and the rest come from the arguments and the record.
                dataRow[0] = 0;
                dataRow[1] = userid;
                dataRow[2] = taskid;
                dataRow[3] = record.FormId;
                dataRow[4] = period;
                dataRow[5] = entityKey;
                dataRow[6] = record.Comment;
                dataRow[7] = 0;
                dataRow[8] = record.CheckState;
                dataRow[9] = dataAreaCode;
                dataRow[10] = record.GroupTag;

                dataRejectImmediately[linkedServerId].Rows.Add(dataRow);
                #endregion
            }
            // Called even when no rows were collected; an empty dictionary simply results in no
            // calls.
            RejectImmediately(context, dataRejectImmediately, userid);
        }

        /// <summary>
        /// For each server id, resolves the server and checks the service with Test. It then starts
        /// BeginReject with a DataSet that wraps that server's table. A failure for one server is
        /// logged and the loop moves on to the next.
        /// </summary>
        private static void RejectImmediately(IContext context, IEnumerable<KeyValuePair<int, DataTable>> dataRejectImmediately, String userid)
        {
            //完善异常处理程序。允许同步失败。
            foreach (var item in dataRejectImmediately)
            {
                Server server = null;
                try
                {
                    server = MSDManagerFactory.GetDataManageInstance().ServerManager.QueryServer(item.Key);
                    // An unknown server id is skipped without a log entry.
                    if (server != null)
                    {
                        MSDReject msdReject = new MSDReject();

                        msdReject.Url = MakeUrl(server.ServerUrl);
                        if (msdReject.Test())
                        {
                            DataSet ds = new DataSet();
                            ds.Tables.Add(item.Value);
                            // No callback is passed, so the outcome of the asynchronous call is
                            // not observed; only exceptions raised before this point reach the
                            // catch.
                            msdReject.BeginReject(ds, null, msdReject);
                        }
                    }
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder("单位" + StaticName.Return + "状态实时同步错误。");

                    // A server that is still null here means QueryServer itself threw, so only the
                    // id can be reported.
                    if (server == null)
                    {
                        sb.Append(String.Format("\n获取服务器信息错误，服务器ID为：{0}", item.Key));
                    }
                    else
                    {
                        sb.Append(String.Format("\n目标服务器代码为：{0}， 错误信息为：{1}", server.Code, ex.Message));
                    }

                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.DataStatusSync, String.Format("单位" + StaticName.Return + "状态实时同步错误。"), sb.ToString(), Context.GetRolContext(context).UserID, "数据" + StaticName.Upload));

                }
            }
        }

        /// <summary>
        /// Returns the SERVERID from the first row mapped to the entity key in
        /// sys_serverrootentitykey, or -1 when the key has no mapping. The query runs on the
        /// ambient current context rather than the caller's.
        /// </summary>
        private static int GetEntityLinkedServerId(string entityKey)
        {
            String strSql = @"select SERVERID from sys_serverrootentitykey where ENTITYKEY = :ENTITYKEY";
            var context = Nep.AppUtils.CurrentContext;
            var dao = context.Dao;
            IDaParameter parEntityKey = dao.CreateParameter("ENTITYKEY", DbType.String, entityKey);
            using (IDaReader dataReader = dao.ExecuteReader(strSql, parEntityKey))
            {
                if (dataReader.Read())
                {
                    return Convert.ToInt32(dataReader[0]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Column order must match the indexes written in MsdReject; columns added by name alone
        /// are typed as string.
        /// </summary>
        private static DataTable GetDataTable()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("ID");
            dataTable.Columns.Add("USERID");
            dataTable.Columns.Add("TASKID");
            dataTable.Columns.Add("FORMID");
            dataTable.Columns.Add("PERIOD");
            dataTable.Columns.Add("ENTITYKEY");
            dataTable.Columns.Add("COMMENT");
            dataTable.Columns.Add("TIME");
            dataTable.Columns.Add("CHECKSTATE");
            dataTable.Columns.Add("DATAAREA");
            dataTable.Columns.Add("GROUP");
            return dataTable;
        }

        /// <summary>
        /// Adds a slash only when it is missing, so both "app" and "app/" become
        /// "app/MultiStageWebService/MSDReject.asmx".
        /// </summary>
        private static string MakeUrl(string serverUrl)
        {
            string url = serverUrl;
            if (!serverUrl.EndsWith("/"))
            {
                url += "/";
            }
            return url + ServicePath;
        }
    }
}
