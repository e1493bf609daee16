/*
 * Serves rule lookups, common accounting entries and offset entries for consolidation, reading and
 * writing both its own tables and the report rows of the consolidatable tables. Report rows are
 * loaded by Records and split by whether their entry id is positive, then queued per session in
 * static dictionaries. The client calls GetPartCttItems or GetPartNonCttItems repeatedly until it
 * gets an empty batch, and SessionClear drops both queues. Saving, deleting or adjusting an entry
 * goes through SaveEntry, DeleteEntries or ModifyInputSI, and each rewrites the affected report
 * rows through UpdateRecord. SQL is built from field constants, with values bound as named
 * parameters and in lists expanded by InList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并往来抵销（ICttSIHandler 中客户端 CttSIHandler 所调成员的服务端）。
    /// 规则组、规则与规则明细取自 CFS_CldRuleGroup、CFS_CLDRules、CFS_CldRuleDetail；常用会计分录为
    /// CFS_CommonSubItem（单位 DWZDM、合并体系 SI_ID）与其明细 CFS_CommonSiDetail；抵销分录为
    /// CFS_CttSubItems（Ccss_Status 为是否允许抵销）。往来与非往来的明细是参与合并单位的报表数据：
    /// 可合并的表（CFS_CldTableList 中常规类的表）中该时期的行（关联交易事项视图的列 CCT_*），
    /// 读写它们要报表数据访问（050，受授权检查）。
    /// 查出的往来分录与非往来明细按会话暂存，客户端分批（每批 PartCount 条）取走，SessionClear 丢弃。
    /// </summary>
    public class CttSIManager
    {
        /// <summary>
        /// 一批取走的条数（与客户端 CttSIHandler.CountNum 相同）
        /// </summary>
        public const int PartCount = 400;

        /// <summary>
        /// Keyed by session id and shared by every instance; each read or write happens inside a
        /// lock on the dictionary itself, so calls from concurrent requests are serialized.
        /// </summary>
        private static readonly Dictionary<string, Queue<CttSubItems>> CttParts = new Dictionary<string, Queue<CttSubItems>>();
        /// <summary>
        /// Same session-keyed queue scheme for rows not yet offset, locked independently of
        /// CttParts.
        /// </summary>
        private static readonly Dictionary<string, Queue<CommonCldModel>> NonCttParts = new Dictionary<string, Queue<CommonCldModel>>();

        #region 规则与科目

        public List<CFSRuleGroup> GetAllRuleGroup(string systemId)
        {
            // systemId arrives as text and goes through Convert.ToInt32, so non-numeric text
            // throws FormatException and null becomes 0.
            return new RuleManager().GetRuleGroups(Convert.ToInt32(systemId));
        }

        public List<CFSRule> GetAllRules(List<int> ruleGroupIds)
        {
            RuleManager rules = new RuleManager();
            // A null id list yields an empty result; the rules of each group are concatenated in
            // the order of the given group ids.
            return (ruleGroupIds ?? new List<int>()).SelectMany(rules.GetAllRuleList).ToList();
        }

        /// <summary>
        /// 规则明细的取值方向，列依次为科目代码、方向、规则、规则组（客户端按列序读）
        /// </summary>
        public DataTable GetSujectRuleDirec(List<int> ruleIDList)
        {
            // The client reads columns by position, so they must be added in this order, and each
            // row array built below must follow the same order.
            DataTable table = new DataTable("SubjectRuleDirection");
            table.Columns.Add(CfsTableFieldConst.CRD_CCRD_SUBCODE, typeof(string));
            table.Columns.Add(CfsTableFieldConst.CRD_CCRD_DIRECT, typeof(int));
            table.Columns.Add(CfsTableFieldConst.CRD_CCR_ID, typeof(int));
            table.Columns.Add(CfsTableFieldConst.CLDR_CCRG_ID, typeof(int));
            // Null or empty ids return the table with its columns but no rows, so no empty in ()
            // clause is ever built.
            if (ruleIDList == null || ruleIDList.Count == 0)
            {
                return table;
            }
            List<IDaParameter> parameters = new List<IDaParameter>();
            // Joins each detail to its rule to pick up the rule's group id; for ids [7, 9], InList
            // yields ":r0, :r1" and adds both parameters.
            string sql = "select d." + CfsTableFieldConst.CRD_CCRD_SUBCODE + ", d." + CfsTableFieldConst.CRD_CCRD_DIRECT + ", d." + CfsTableFieldConst.CRD_CCR_ID +
                ", r." + CfsTableFieldConst.CLDR_CCRG_ID + " from " + CfsTableFieldConst.CldRuleDetailTableName + " d, " + CfsTableFieldConst.CLDRulesTableName +
                " r where d." + CfsTableFieldConst.CRD_CCR_ID + " = r." + CfsTableFieldConst.CLDR_CCR_ID + " and d." + CfsTableFieldConst.CRD_CCR_ID +
                " in (" + InList("r", ruleIDList.Cast<object>(), parameters) + ") order by d." + CfsTableFieldConst.CRD_CCRD_ORDER;
            // Each record becomes an object array in the table's column order, so Rows.Add fills
            // the row by position.
            foreach (object[] row in DaoQuery.Query(sql, r => new object[] { DaoQuery.Str(r, CfsTableFieldConst.CRD_CCRD_SUBCODE), DaoQuery.Int(r, CfsTableFieldConst.CRD_CCRD_DIRECT),
                DaoQuery.Int(r, CfsTableFieldConst.CRD_CCR_ID), DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCRG_ID) }, parameters.ToArray()))
            {
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 任务在该时期所用合并体系的科目，以科目代码为键；没有体系时为空
        /// </summary>
        public Dictionary<string, Subject> GetSubjectInfo(int taskId, string period)
        {
            // The period decides which system applies, since one task can have several systems
            // over different period ranges.
            CldSystem system = new CldSystemManager().GetCldSystemByTaskAndPeriod(taskId, period);
            if (system == null)
            {
                return new Dictionary<string, Subject>();
            }
            Dictionary<string, Subject> subjects = new Dictionary<string, Subject>();
            // A later subject with the same code overwrites an earlier one, so a duplicate code
            // keeps the last subject read.
            foreach (Subject subject in new SubjectManager().GetDefaultSubjectVersion(system.CldSysId))
            {
                subjects[subject.SubjectCode] = subject;
            }
            return subjects;
        }

        #endregion

        #region 常用会计分录

        /// <summary>
        /// 合并单位在任务该时期所用合并体系下的常用会计分录与其明细（科目名取自体系的科目）
        /// </summary>
        public List<CommonSubItem> GetCommonSI(string compCode, int taskId, string period)
        {
            // When no system covers the task and period, an empty list is returned and no entry
            // query runs.
            CldSystem system = new CldSystemManager().GetCldSystemByTaskAndPeriod(taskId, period);
            if (system == null)
            {
                return new List<CommonSubItem>();
            }
            // Finds the system again through GetSubjectInfo to build the code-to-subject map that
            // supplies detail names.
            Dictionary<string, Subject> subjects = GetSubjectInfo(taskId, period);
            // Only entries of this company under the chosen system are read, sorted by their order
            // text.
            List<CommonSubItem> items = DaoQuery.Query("select * from " + CfsTableFieldConst.CommonSubItemTableName + " where " + CfsTableFieldConst.CSIM_DWZDM + " = :dw and " +
                CfsTableFieldConst.CSIM_SI_ID + " = :sys order by " + CfsTableFieldConst.CSIM_CCSI_ORDER, r => new CommonSubItem
                {
                    Ccsi_Id = DaoQuery.Int(r, CfsTableFieldConst.CSIM_CCSI_ID),
                    Ccsi_Title = DaoQuery.Str(r, CfsTableFieldConst.CSIM_CCSI_TITLE),
                    DWZDM = DaoQuery.Str(r, CfsTableFieldConst.CSIM_DWZDM),
                    Ccsi_Order = DaoQuery.Str(r, CfsTableFieldConst.CSIM_CCSI_ORDER),
                    Si_Id = DaoQuery.Int(r, CfsTableFieldConst.CSIM_SI_ID)
                }, DaoQuery.Param("dw", compCode), DaoQuery.Param("sys", system.CldSysId));
            foreach (CommonSubItem item in items)
            {
                // One detail query runs per entry, with no order by; the stored direction integer
                // is cast straight to DebitCreditDirection, and the amount is read as a double and
                // cast to decimal.
                item.commonSiDetails = DaoQuery.Query("select * from " + CfsTableFieldConst.CommonSiDetailTableName + " where " + CfsTableFieldConst.CSD_CCSI_ID + " = :id",
                    r => new CommonSiDetail
                    {
                        Ccsi_Id = DaoQuery.Int(r, CfsTableFieldConst.CSD_CCSI_ID),
                        DWZDM = DaoQuery.Str(r, CfsTableFieldConst.CSD_DWZDM),
                        Ccsid_Sujectcode = DaoQuery.Str(r, CfsTableFieldConst.CSD_CCSID_SUJECTCODE),
                        Ccsid_Direct = (DebitCreditDirection)DaoQuery.Int(r, CfsTableFieldConst.CSD_CCSID_DIRECT),
                        Ccsid_Money = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CSD_CCSID_MONEY),
                        Ccsid_Desc = DaoQuery.Str(r, CfsTableFieldConst.CSD_CCSID_DESC)
                    }, DaoQuery.Param("id", item.Ccsi_Id));
                foreach (CommonSiDetail detail in item.commonSiDetails)
                {
                    Subject subject;
                    // A detail whose subject code is null, or is not among the system's subjects,
                    // gets a null name.
                    detail.Ccsid_SujectName = detail.Ccsid_Sujectcode != null && subjects.TryGetValue(detail.Ccsid_Sujectcode, out subject) ? subject.SubjectName : null;
                }
            }
            return items;
        }

        /// <summary>
        /// 记下一条常用会计分录（编号取自序列 seq_CFS_COMMONSUBITEM）与其明细
        /// </summary>
        public bool AddCommonSI(CommonSubItem args, string dwzdm, string period)
        {
            // The sequence value is taken first, so the header and all of its details carry the
            // same id.
            int id = CFSTableProvider.GetSeqValueForNext(DaoQuery.Dao, CfsTableType.CommonSubItem);
            // When the entry has no order, the new id as text becomes its order; for example, id
            // 58 gets order "58".
            DaoQuery.Execute("insert into " + CfsTableFieldConst.CommonSubItemTableName + " (" + CfsTableFieldConst.CSIM_CCSI_ID + ", " + CfsTableFieldConst.CSIM_CCSI_TITLE + ", " +
                CfsTableFieldConst.CSIM_DWZDM + ", " + CfsTableFieldConst.CSIM_CCSI_ORDER + ", " + CfsTableFieldConst.CSIM_SI_ID + ") values (:id, :title, :dw, :ord, :sys)",
                DaoQuery.Param("id", id), DaoQuery.Param("title", args.Ccsi_Title), DaoQuery.Param("dw", dwzdm), DaoQuery.Param("ord", args.Ccsi_Order ?? id.ToString()),
                DaoQuery.Param("sys", args.Si_Id));
            // A null detail list inserts only the header; each detail keeps its own DWZDM, which
            // is not replaced with dwzdm.
            foreach (CommonSiDetail detail in args.commonSiDetails ?? new List<CommonSiDetail>())
            {
                DaoQuery.Execute("insert into " + CfsTableFieldConst.CommonSiDetailTableName + " (" + CfsTableFieldConst.CSD_CCSI_ID + ", " + CfsTableFieldConst.CSD_DWZDM + ", " +
                    CfsTableFieldConst.CSD_CCSID_SUJECTCODE + ", " + CfsTableFieldConst.CSD_CCSID_DIRECT + ", " + CfsTableFieldConst.CSD_CCSID_MONEY + ", " +
                    CfsTableFieldConst.CSD_CCSID_DESC + ") values (:id, :dw, :sub, :dir, :money, :descr)",
                    DaoQuery.Param("id", id), DaoQuery.Param("dw", detail.DWZDM), DaoQuery.Param("sub", detail.Ccsid_Sujectcode), DaoQuery.Param("dir", (int)detail.Ccsid_Direct),
                    DaoQuery.Param("money", (double)detail.Ccsid_Money), DaoQuery.Param("descr", detail.Ccsid_Desc));
            }
            // Returns true whenever none of the inserts throws.
            return true;
        }

        /// <summary>
        /// 删去合并单位的这些常用会计分录与其明细；一条也没有删去时为 false
        /// </summary>
        public bool DeleteCommonSI(List<int> args, string dwzdm, string period)
        {
            // With nothing to delete, returns false without touching the database.
            if (args == null || args.Count == 0)
            {
                return false;
            }
            // :dw is added first and InList then appends :id0, :id1 and so on, so the parameter
            // list matches the placeholders in the statement.
            List<IDaParameter> parameters = new List<IDaParameter> { DaoQuery.Param("dw", dwzdm) };
            string ids = InList("id", args.Cast<object>(), parameters);
            // The company condition restricts deletion to this company's entries, so ids that
            // belong to other companies are left in place.
            int deleted = DaoQuery.Execute("delete from " + CfsTableFieldConst.CommonSubItemTableName + " where " + CfsTableFieldConst.CSIM_DWZDM + " = :dw and " +
                CfsTableFieldConst.CSIM_CCSI_ID + " in (" + ids + ")", parameters.ToArray());
            // Details are cleared afterwards by deleting every detail row whose header id no
            // longer appears in the header table.
            DaoQuery.Execute("delete from " + CfsTableFieldConst.CommonSiDetailTableName + " where " + CfsTableFieldConst.CSD_CCSI_ID + " not in (select " +
                CfsTableFieldConst.CSIM_CCSI_ID + " from " + CfsTableFieldConst.CommonSubItemTableName + ")");
            // The result counts only deleted header rows, not details.
            return deleted > 0;
        }

        #endregion

        #region 抵销分录

        /// <summary>
        /// 允许（1）或禁止（0）这些抵销分录参与抵销；一条也没有改到时为 false
        /// </summary>
        public bool IsAllowCtt(List<int> cttSiIdList, int IsAllow)
        {
            // A null or empty id list returns false without running an update.
            if (cttSiIdList == null || cttSiIdList.Count == 0)
            {
                return false;
            }
            // Any nonzero IsAllow is stored as 1, so a value of 2 also allows offsetting.
            List<IDaParameter> parameters = new List<IDaParameter> { DaoQuery.Param("status", IsAllow == 0 ? 0 : 1) };
            string ids = InList("id", cttSiIdList.Cast<object>(), parameters);
            // True when at least one row changed; ids with no matching row are passed over.
            return DaoQuery.Execute("update " + CfsTableFieldConst.CttSubItemsTableName + " set " + CfsTableFieldConst.CSI_CCSS_STATUS + " = :status where " +
                CfsTableFieldConst.CSI_CCSS_ID + " in (" + ids + ")", parameters.ToArray()) > 0;
        }

        /// <summary>
        /// 查出参与合并单位该时期已抵销的往来分录，暂存到会话，返回条数
        /// </summary>
        public int GetCttSiInfo(IContext context, int taskId, string period, string dataArea, List<string> joinCompanies, string marginCompany, int compVersion)
        {
            // Loads everything before taking the lock, so the lock is held only while the queue is
            // swapped in.
            List<CttSubItems> items = GetCttRecordInfo(context, taskId, period, dataArea, joinCompanies, marginCompany, compVersion);
            lock (CttParts)
            {
                // Assigning replaces any earlier queue of this session, so batches not yet taken
                // from a previous query are discarded.
                CttParts[context.Session.SessionId] = new Queue<CttSubItems>(items);
            }
            // The count tells the client how many rows to expect across the coming batches.
            return items.Count;
        }

        /// <summary>
        /// 查出参与合并单位该时期未抵销的明细，暂存到会话，返回条数
        /// </summary>
        public int GetNonCttInfo(IContext context, int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion)
        {
            // Rows are loaded outside the lock, as for offset entries, and an existing queue for
            // the session is replaced.
            List<CommonCldModel> records = GetNonCttRecordInfo(context, taskId, period, dataArea, joinCompanies, compVersion);
            lock (NonCttParts)
            {
                NonCttParts[context.Session.SessionId] = new Queue<CommonCldModel>(records);
            }
            return records.Count;
        }

        /// <summary>
        /// 会话暂存的往来分录的下一批；取完时为空
        /// </summary>
        public List<CttSubItems> GetPartCttItems(IContext context)
        {
            // Each call dequeues, so repeated calls move through the stored rows; for example, 950
            // rows come back as 400, 400, 150 and then an empty list.
            return TakePart(CttParts, context.Session.SessionId);
        }

        public List<CommonCldModel> GetPartNonCttItems(IContext context)
        {
            return TakePart(NonCttParts, context.Session.SessionId);
        }

        /// <summary>
        /// An unknown session returns an empty list, just like an exhausted queue; the emptied
        /// queue stays in the dictionary until SessionClear removes it.
        /// </summary>
        private static List<T> TakePart<T>(Dictionary<string, Queue<T>> parts, string sessionId)
        {
            lock (parts)
            {
                List<T> part = new List<T>();
                Queue<T> queue;
                if (parts.TryGetValue(sessionId, out queue))
                {
                    // Stops at PartCount items or when the queue runs out, whichever comes first.
                    while (queue.Count > 0 && part.Count < PartCount)
                    {
                        part.Add(queue.Dequeue());
                    }
                }
                return part;
            }
        }

        /// <summary>
        /// 丢弃会话暂存的往来分录与明细
        /// </summary>
        public void SessionClear(IContext context)
        {
            // Each dictionary is locked on its own, one after the other, so neither lock is held
            // while waiting for the other.
            lock (CttParts)
            {
                CttParts.Remove(context.Session.SessionId);
            }
            lock (NonCttParts)
            {
                NonCttParts.Remove(context.Session.SessionId);
            }
        }

        /// <summary>
        /// 手工抵销：所选明细记为一条手工抵销分录，明细标为已抵销并指向它
        /// </summary>
        public CttSubItems ManualCtt(IContext context, CttSubItems cttSubItems, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            // Report data access is set up for this context before SaveEntry rewrites report rows;
            // the returned access object is not kept.
            DefaultDataAccessProvider.NewSimpleAccess(context);
            return SaveEntry(cttSubItems, period, ProduceType.manual);
        }

        /// <summary>
        /// 记下一条抵销分录（编号取自序列 seq_CFS_CTTSUBITEMS），其明细标为已抵销并指向它
        /// </summary>
        internal CttSubItems SaveEntry(CttSubItems cttSubItems, string period, ProduceType mode)
        {
            // The id, mode, period, times and status are all set here, overwriting whatever the
            // caller sent.
            cttSubItems.Ccss_Id = CFSTableProvider.GetSeqValueForNext(DaoQuery.Dao, CfsTableType.CttSubItems);
            cttSubItems.Ccss_Mode = mode;
            cttSubItems.Ccss_Curperiod = period;
            cttSubItems.Ccss_Ctttime = DateTime.Now;
            cttSubItems.Ccss_Modifytime = cttSubItems.Ccss_Ctttime;
            cttSubItems.Ccss_Status = true;
            cttSubItems.SIInfo = cttSubItems.SIInfo ?? new List<CommonCldModel>();
            // The offset amount is the sum of the debit rows only; for example, debits of 100 and
            // 50 with a credit of 150 give 150, and a null SIInfo gives 0.
            cttSubItems.Ccss_Cttmoney = cttSubItems.SIInfo.Where(m => m.Ccct_Direct == DebitCreditDirection.Debit).Sum(m => m.Ccct_Money);
            // The consolidated and modified flags are written as 0 and the status as 1, one :time
            // fills both time columns, and the order is the id as text.
            DaoQuery.Execute("insert into " + CfsTableFieldConst.CttSubItemsTableName + " (" + CfsTableFieldConst.CSI_CCSS_ID + ", " + CfsTableFieldConst.CSI_CCSI_ID + ", " +
                CfsTableFieldConst.CSI_CCR_ID + ", " + CfsTableFieldConst.CSI_CCSS_MODE + ", " + CfsTableFieldConst.CSI_CCSS_TYPE + ", " + CfsTableFieldConst.CSI_CCSS_CLDED + ", " +
                CfsTableFieldConst.CSI_CCSS_CURPERIOD + ", " + CfsTableFieldConst.CSI_CCSS_CTTTIME + ", " + CfsTableFieldConst.CSI_CCSS_CTTMONEY + ", " +
                CfsTableFieldConst.CSI_CCSS_MODIFIED + ", " + CfsTableFieldConst.CSI_CCSS_MODIFYTIME + ", " + CfsTableFieldConst.CSI_CCSS_STATUS + ", " + CfsTableFieldConst.CSI_CCSS_ORDER +
                ") values (:id, :sys, :rule, :mode, :type, 0, :period, :time, :money, 0, :time, 1, :ord)",
                DaoQuery.Param("id", cttSubItems.Ccss_Id), DaoQuery.Param("sys", cttSubItems.Ccsi_Id), DaoQuery.Param("rule", cttSubItems.Ccr_Id),
                DaoQuery.Param("mode", (int)cttSubItems.Ccss_Mode), DaoQuery.Param("type", (int)cttSubItems.Ccss_Type), DaoQuery.Param("period", period),
                DaoQuery.Param("time", cttSubItems.Ccss_Ctttime), DaoQuery.Param("money", (double)cttSubItems.Ccss_Cttmoney), DaoQuery.Param("ord", cttSubItems.Ccss_Id.ToString()));
            // Each detail row is pointed at the new entry, marked as offset with its full money as
            // the offset amount, and written back by row number.
            foreach (CommonCldModel record in cttSubItems.SIInfo)
            {
                record.Ccss_Id = cttSubItems.Ccss_Id;
                record.Ccct_Cttstatus = CttStatus.Ctted;
                record.Ccct_Cttmoney = record.Ccct_Money;
                record.Ccct_Mode = mode;
                UpdateRecord(record);
            }
            return cttSubItems;
        }

        /// <summary>
        /// 删去抵销分录：其明细回到未抵销
        /// </summary>
        public bool DeleteCttSI(IContext context, List<CttSubItems> cttSubItemses, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            // Returns true whenever DeleteEntries does not throw.
            DeleteEntries(cttSubItemses);
            return true;
        }

        internal void DeleteEntries(List<CttSubItems> cttSubItemses)
        {
            // For each entry, its rows are released first and only then is the header deleted; a
            // null list does nothing.
            foreach (CttSubItems item in cttSubItemses ?? new List<CttSubItems>())
            {
                foreach (CommonCldModel record in item.SIInfo ?? new List<CommonCldModel>())
                {
                    // An entry id of 0 returns the row to the non-offset set, since
                    // GetNonCttRecordInfo keeps rows whose id is 0 or less.
                    record.Ccss_Id = 0;
                    record.Ccct_Cttstatus = CttStatus.UnCtted;
                    record.Ccct_Cttmoney = 0;
                    UpdateRecord(record);
                }
                // Deletes by the entry's own id, whether or not it had any rows.
                DaoQuery.Execute("delete from " + CfsTableFieldConst.CttSubItemsTableName + " where " + CfsTableFieldConst.CSI_CCSS_ID + " = :id", DaoQuery.Param("id", item.Ccss_Id));
            }
        }

        /// <summary>
        /// 输入调整：改过的抵销金额、差额与说明写回明细，分录记为已修改
        /// </summary>
        public List<CttSubItems> ModifyInputSI(IContext context, List<CttSubItems> cttSubItemsList, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            // A null list does nothing and is returned as null.
            foreach (CttSubItems item in cttSubItemsList ?? new List<CttSubItems>())
            {
                item.Ccss_Modified = true;
                item.Ccss_Modifytime = DateTime.Now;
                foreach (CommonCldModel record in item.SIInfo ?? new List<CommonCldModel>())
                {
                    // All rows of one entry share the entry's modify time in memory, while
                    // UpdateRecord writes its own current time to the table.
                    record.Ccct_Modifytime = item.Ccss_Modifytime;
                    record.Ccct_Modifysource = CommonTableSrc.Input;
                    UpdateRecord(record);
                }
                // The header's modified flag and time are updated after its rows, in a separate
                // statement.
                DaoQuery.Execute("update " + CfsTableFieldConst.CttSubItemsTableName + " set " + CfsTableFieldConst.CSI_CCSS_MODIFIED + " = 1, " +
                    CfsTableFieldConst.CSI_CCSS_MODIFYTIME + " = :time where " + CfsTableFieldConst.CSI_CCSS_ID + " = :id",
                    DaoQuery.Param("time", item.Ccss_Modifytime), DaoQuery.Param("id", item.Ccss_Id));
            }
            return cttSubItemsList;
        }

        #endregion

        #region 基础数据

        /// <summary>
        /// 任务的单位实体视图（主实体中不是时期的那个）
        /// </summary>
        public int GetEntityInfo(IContext context, int taskId)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            IEntityViewRuntimeController views = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // Returns the first master entity whose table is not a period entity, so the order of
            // MasterEntitiesID decides which one is chosen.
            foreach (int entityId in task.MasterEntitiesID)
            {
                if (!access.IsPeriodEntity(views.QueryEntityView(entityId).TableID))
                {
                    return entityId;
                }
            }
            // Reached only when every master entity of the task is a period entity.
            throw new InvalidOperationException("任务 " + task.Title + " 没有单位实体");
        }

        /// <summary>
        /// 基础数据所在表的字段（查询窗口的字段项；类型 0，客户端的 QuerySelectFieldType.Field）
        /// </summary>
        public List<QueryField> GetFieldInfo(int tableID, int taskId)
        {
            // Every field of the table becomes a QueryField of type Subject; taskId plays no part.
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableID)
                .Select(f => new QueryField { FieldType = QueryFieldType.Subject, Id = f.ID, Code = f.Code, Title = f.Title }).ToList();
        }

        /// <summary>
        /// 查询窗口找到一条基础数据的条件：其表中单位、时期与行号
        /// </summary>
        public string GetBaseInfoFilter(int taskID, CommonCldModel cldModelArgs)
        {
            string table = TableCode(cldModelArgs.TableID);
            // Values are embedded in quotes after Quote doubles single quotes, so a'b becomes
            // 'a''b'; each condition is qualified with the table code.
            return string.Format("{0}.{1}='{2}' AND {0}.{3}='{4}' AND {0}.{5}='{6}'", table, CfsTableFieldConst.CCT_DWZDM, Quote(cldModelArgs.DWZDM),
                CfsTableFieldConst.CCT_SQ, Quote(cldModelArgs.SQ), CfsTableFieldConst.CCT_RowNum, Quote(cldModelArgs.RowNum));
        }

        /// <summary>
        /// 重新读出一条基础数据；已不在时为 null
        /// </summary>
        public CommonCldModel QueryBaseData(IContext context, CommonCldModel cldModel, int taskId)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            string table = TableCode(cldModel.TableID);
            // The row is matched by row number alone within its table, and null is returned when
            // no row has that number.
            return DaoQuery.QueryOne("select * from " + table + " where " + CfsTableFieldConst.CCT_RowNum + " = :row", r => ReadRecord(r, cldModel.TableID, table),
                DaoQuery.Param("row", cldModel.RowNum));
        }

        /// <summary>
        /// 各参与合并单位的基础数据可否修改：数据已上报的单位不可修改
        /// </summary>
        public Dictionary<string, bool> CanModifyBaseData(IContext context, int taskId, string period, string areaCode, List<string> joinCompanies)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            Dictionary<string, bool> states = new Dictionary<string, bool>();
            foreach (string company in joinCompanies ?? new List<string>())
            {
                // A company maps to true when its data for this task, period and area has not been
                // uploaded.
                states[company] = !DataUploadManager.Instance.EntityUploaded(taskId, period, areaCode, company);
            }
            return states;
        }

        /// <summary>
        /// 各参与合并单位与其单位版本中的下级单位（含本身），以单位代码为键
        /// </summary>
        public Dictionary<string, Dictionary<string, CldCompanyModel>> GetCompaniesDict(IContext context, int taskId, string period, string dataAreaCode, List<string> joinCldCompanies, int compVersion)
        {
            DefaultDataAccessProvider.NewSimpleAccess(context);
            ManualCalcOpProvider companies = new ManualCalcOpProvider();
            Dictionary<string, Dictionary<string, CldCompanyModel>> dict = new Dictionary<string, Dictionary<string, CldCompanyModel>>();
            foreach (string company in joinCldCompanies ?? new List<string>())
            {
                // When several returned companies share a DWZDM, only the first is kept.
                dict[company] = companies.GetCompanys(context, taskId, period, dataAreaCode, compVersion, company).GroupBy(c => c.DWZDM).ToDictionary(g => g.Key, g => g.First());
            }
            return dict;
        }

        /// <summary>
        /// 参与合并单位该时期已抵销的往来分录（CFS_CttSubItems），各带其明细
        /// </summary>
        public List<CttSubItems> GetCttRecordInfo(IContext context, int taskId, string period, string dataArea, List<string> joinCompanies, string marginCompany, int compVersion)
        {
            // The list is copied, so adding the margin company leaves the caller's list unchanged.
            List<string> companies = new List<string>(joinCompanies ?? new List<string>());
            if (!string.IsNullOrEmpty(marginCompany))
            {
                companies.Add(marginCompany);
            }
            // A positive entry id marks a row that belongs to an offset entry.
            List<CommonCldModel> records = Records(context, period, companies).Where(r => r.Ccss_Id > 0).ToList();
            List<CttSubItems> items = new List<CttSubItems>();
            // One header query runs per distinct entry id.
            foreach (IGrouping<int, CommonCldModel> group in records.GroupBy(r => r.Ccss_Id))
            {
                CttSubItems item = DaoQuery.QueryOne("select * from " + CfsTableFieldConst.CttSubItemsTableName + " where " + CfsTableFieldConst.CSI_CCSS_ID + " = :id", r => new CttSubItems
                {
                    Ccss_Id = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_ID),
                    Ccsi_Id = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSI_ID),
                    Ccr_Id = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCR_ID),
                    Ccss_Mode = (ProduceType)DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_MODE),
                    Ccss_Type = (CldCttModeType)DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_TYPE),
                    Ccss_Clded = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_CLDED) != 0,
                    Ccss_Curperiod = DaoQuery.Str(r, CfsTableFieldConst.CSI_CCSS_CURPERIOD),
                    Ccss_Ctttime = DaoQuery.Date(r, CfsTableFieldConst.CSI_CCSS_CTTTIME),
                    Ccss_Cttmoney = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CSI_CCSS_CTTMONEY),
                    Ccss_Modified = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_MODIFIED) != 0,
                    Ccss_Modifytime = DaoQuery.Date(r, CfsTableFieldConst.CSI_CCSS_MODIFYTIME),
                    Ccss_Status = DaoQuery.Int(r, CfsTableFieldConst.CSI_CCSS_STATUS) != 0,
                    Ccss_Order = DaoQuery.Str(r, CfsTableFieldConst.CSI_CCSS_ORDER)
                }, DaoQuery.Param("id", group.Key));
                // Rows whose header row is missing are dropped from the result.
                if (item != null)
                {
                    item.SIInfo = group.ToList();
                    items.Add(item);
                }
            }
            // Sorted by the order text as strings, so "10" comes before "9".
            return items.OrderBy(i => i.Ccss_Order).ToList();
        }

        /// <summary>
        /// 参与合并单位该时期未抵销的明细
        /// </summary>
        public List<CommonCldModel> GetNonCttRecordInfo(IContext context, int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion)
        {
            // An entry id of 0 or less marks a row not yet offset; a null company list gives an
            // empty result.
            return Records(context, period, joinCompanies ?? new List<string>()).Where(r => r.Ccss_Id <= 0).ToList();
        }

        /// <summary>
        /// 单位该时期在可合并的表（CFS_CldTableList 中常规类的表）中的行（报表数据）
        /// </summary>
        private static List<CommonCldModel> Records(IContext context, string period, List<string> companies)
        {
            // Opens report data access for the context before reading report tables.
            DefaultDataAccessProvider.NewSimpleAccess(context);
            List<CommonCldModel> records = new List<CommonCldModel>();
            // No companies means no rows, and the table list is never queried.
            if (companies.Count == 0)
            {
                return records;
            }
            // Only tables listed with the common type are read; Distinct below keeps a table
            // listed twice from being read twice.
            List<int> tables = DaoQuery.Query("select " + CfsTableFieldConst.CTL_TD_ID + " from " + CfsTableFieldConst.CldTableListTableName + " where " +
                CfsTableFieldConst.CTL_CCTL_TABLETYPE + " = :type", r => DaoQuery.Int(r, CfsTableFieldConst.CTL_TD_ID), DaoQuery.Param("type", (int)CldTableType.CommonCldTable));
            foreach (int tableId in tables.Distinct())
            {
                string table = TableCode(tableId);
                // Each table gets a fresh parameter list, because every query binds its own
                // :period and :dw0, :dw1 and so on.
                List<IDaParameter> parameters = new List<IDaParameter> { DaoQuery.Param("period", period) };
                // Rows of all tables are appended table by table, so the order by applies only
                // within each table.
                records.AddRange(DaoQuery.Query("select * from " + table + " where " + CfsTableFieldConst.CCT_SQ + " = :period and " + CfsTableFieldConst.CCT_DWZDM +
                    " in (" + InList("dw", companies.Cast<object>(), parameters) + ") order by " + CfsTableFieldConst.CCT_CCCT_ORDER, r => ReadRecord(r, tableId, table), parameters.ToArray()));
            }
            return records;
        }

        /// <summary>
        /// Binds each row to the table id and code it came from, which UpdateRecord and
        /// QueryBaseData later use to locate it.
        /// </summary>
        private static CommonCldModel ReadRecord(IDataRecord r, int tableId, string table)
        {
            return new CommonCldModel
            {
                TableID = tableId,
                TableName = table,
                RowNum = DaoQuery.Str(r, CfsTableFieldConst.CCT_RowNum),
                DWZDM = DaoQuery.Str(r, CfsTableFieldConst.CCT_DWZDM),
                SQ = DaoQuery.Str(r, CfsTableFieldConst.CCT_SQ),
                Ccct_Dstcomp = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_DSTCOMP),
                Ccct_Srccomp = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_SRCCOMP),
                Cfs_T1Code = DaoQuery.Str(r, CfsTableFieldConst.CCT_CFS_T1CODE),
                Ccct_Id = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_ID),
                Ccss_Id = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCSS_ID),
                Ccr_Id = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCR_ID),
                Ccct_Producttype = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_PRODUCTTYPE),
                Ccct_Money = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CCT_CCCT_MONEY),
                Ccct_Cttmoney = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CCT_CCCT_CTTMONEY),
                Ccct_Cttmargin = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CCT_CCCT_CTTMARGIN),
                Ccct_Desc = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_DESC),
                Ccct_Direct = (DebitCreditDirection)DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_DIRECT),
                Ccct_Cttstatus = (CttStatus)DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_CTTSTATUS),
                Ccct_Srctype = (CommonTableSrc)DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_SRCTYPE),
                Ccct_Showinsi = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_SHOWINSI) != 0,
                Ccct_Singleaccount = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_SINGLEACCOUNT) != 0,
                Ccct_Createtime = DaoQuery.Date(r, CfsTableFieldConst.CCT_CCCT_CREATETIME),
                Ccct_Modifytime = DaoQuery.Date(r, CfsTableFieldConst.CCT_CCCT_MODIFYTIME),
                Ccct_Modifysource = (CommonTableSrc)DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_MODIFYSOURCE),
                Ccct_Issynced = DaoQuery.Int(r, CfsTableFieldConst.CCT_CCCT_ISSYNCED) != 0,
                Ccct_Synctime = DaoQuery.Date(r, CfsTableFieldConst.CCT_CCCT_SYNCTIME),
                Ccct_Srcguid = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_SRCGUID),
                Ccct_Order = DaoQuery.Str(r, CfsTableFieldConst.CCT_CCCT_ORDER)
            };
        }

        /// <summary>
        /// 明细的抵销状态、所属分录、抵销金额、差额、说明与修改来源写回其表的行
        /// </summary>
        private static void UpdateRecord(CommonCldModel record)
        {
            // The modify time written is always the server's current time, and rows are matched by
            // row number alone within the row's table.
            DaoQuery.Execute("update " + TableCode(record.TableID) + " set " + CfsTableFieldConst.CCT_CCSS_ID + " = :ctt, " + CfsTableFieldConst.CCT_CCCT_CTTSTATUS + " = :status, " +
                CfsTableFieldConst.CCT_CCCT_CTTMONEY + " = :money, " + CfsTableFieldConst.CCT_CCCT_CTTMARGIN + " = :margin, " + CfsTableFieldConst.CCT_CCCT_DESC + " = :descr, " +
                CfsTableFieldConst.CCT_CCCT_MODIFYSOURCE + " = :src, " + CfsTableFieldConst.CCT_CCCT_MODIFYTIME + " = :time where " + CfsTableFieldConst.CCT_RowNum + " = :row",
                DaoQuery.Param("ctt", record.Ccss_Id), DaoQuery.Param("status", (int)record.Ccct_Cttstatus), DaoQuery.Param("money", (double)record.Ccct_Cttmoney),
                DaoQuery.Param("margin", (double)record.Ccct_Cttmargin), DaoQuery.Param("descr", record.Ccct_Desc), DaoQuery.Param("src", (int)record.Ccct_Modifysource),
                DaoQuery.Param("time", DateTime.Now), DaoQuery.Param("row", record.RowNum));
        }

        /// <summary>
        /// 表定义的代码（表名）
        /// </summary>
        private static string TableCode(int tableId)
        {
            // Throws when no table has this id, so callers never build SQL with an empty table
            // name.
            TableDefine table = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(tableId);
            if (table == null)
            {
                throw new InvalidOperationException("没有编号为 " + tableId + " 的表");
            }
            return table.Code;
        }

        #endregion

        private static string Quote(string value)
        {
            // Doubles single quotes and turns null into empty text for embedding inside quoted SQL
            // literals.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// in 列表的参数 :名称0, :名称1 ...（参数加到 parameters）
        /// </summary>
        private static string InList(string name, IEnumerable<object> values, List<IDaParameter> parameters)
        {
            // Each placeholder is the name plus a running index; for example, the name "dw" and
            // three values give ":dw0, :dw1, :dw2", and no values give empty text.
            List<string> marks = new List<string>();
            foreach (object value in values)
            {
                string mark = name + marks.Count;
                parameters.Add(DaoQuery.Param(mark, value));
                marks.Add(":" + mark);
            }
            return string.Join(", ", marks.ToArray());
        }
    }
}
