/*
 * Loads a segment report definition with its rows, query calibers, caliber items and display
 * contents, and turns it into a grid with caliber items as columns and definition rows as rows.
 * Saved grids are kept per task, period, data area, unit, unit version and report.
 * GetNewSegmentReport fills the grid by evaluating each row subject's closing field for every unit
 * named in a caliber item that lies inside the consolidation unit's range. It then holds the
 * result in a static per-session dictionary until SessionClear removes it.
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
using CaltaFen.ROL.Definitions;
using com.miletra.grid;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 分部报告（ISegmentReportHandler 中客户端 SegmentReportHandler 所调成员的服务端）。
    /// 定义：CFS_SegmentRpt（体系 CCR_SI_ID），其行 CFS_SRDetail（科目 CSRD_SUBCODE，版本 CSRD_VERGUID），
    /// 口径 CFS_QUERYCALIBER 与口径项 CFS_QUERYCALIBERITEM（口径项公式 QCI_FORMULA 为其单位代码，以逗号或
    /// 分号分开），显示内容 cfs_srcontent。分部报告的网格（com.miletra.grid.GridData 的 Base64，客户端
    /// SetWebGrid 所读）：第 0 行为口径项，第 0 列为行的标题，其余格为该行科目在口径项单位上的期末值之和。
    /// 保存的数据为 cfs_srdata 的行（任务、时期、数据区、单位、单位版本、分部报告），每次保存后原当前版本
    /// 成为历史版本。计算新数据读各单位的报表数据（050，受授权检查），算出的网格按会话暂存，
    /// SessionClear 丢弃。
    /// </summary>
    public class SegmentReportManager
    {
        /// <summary>
        /// Table of saved grids. As long as every write goes through SaveSegmentReport, each key
        /// has at most one current row (SRD_ISCURRENT = 1) and one history row (0).
        /// </summary>
        private const string SavedTable = "cfs_srdata";

        /// <summary>
        /// Shared by every instance and thread in the process and keyed by SessionKey. Every access
        /// takes a lock on the dictionary itself, and an entry stays until SessionClear removes it.
        /// </summary>
        private static readonly Dictionary<string, string[]> Calculated = new Dictionary<string, string[]>();

        #region 定义

        /// <summary>
        /// 体系的分部报告，各带其口径、口径项、行与显示内容
        /// </summary>
        public List<SegmentRpt> GetSegmentReportList(int systemId)
        {
            // Reads the full header, including the display flags that GetSegmentReport leaves at
            // their defaults. It then runs Fill once per report, so each report costs several
            // further queries.
            List<SegmentRpt> reports = DaoQuery.Query("select * from " + CfsTableFieldConst.SegmentRptTableName + " where CCR_SI_ID = :sys order by CSR_ORDER", r => new SegmentRpt
            {
                Id = DaoQuery.Int(r, "CSR_ID"),
                CldSystemId = DaoQuery.Int(r, "CCR_SI_ID"),
                Title = DaoQuery.Str(r, "CSR_TITLE"),
                Description = DaoQuery.Str(r, "CSR_DESC"),
                ShowEndMenry = DaoQuery.Int(r, "CSR_SHOWENDMONEY") != 0,
                ShowCldMoney = DaoQuery.Int(r, "CSR_SHOWCLDMONEY") != 0,
                Order = DaoQuery.Str(r, "CSR_ORDER")
            }, DaoQuery.Param("sys", systemId));
            foreach (SegmentRpt report in reports)
            {
                Fill(report);
            }
            return reports;
        }

        private static SegmentRpt GetSegmentReport(int segmentReportId)
        {
            // Reads only id, system and title. The other header fields keep their default values,
            // which is all that the grid and calculation paths using this method need.
            SegmentRpt report = DaoQuery.QueryOne("select * from " + CfsTableFieldConst.SegmentRptTableName + " where CSR_ID = :id", r => new SegmentRpt
            {
                Id = DaoQuery.Int(r, "CSR_ID"),
                CldSystemId = DaoQuery.Int(r, "CCR_SI_ID"),
                Title = DaoQuery.Str(r, "CSR_TITLE")
            }, DaoQuery.Param("id", segmentReportId));
            // An unknown id throws here instead of returning null, so every public caller of this
            // method fails with InvalidOperationException for it.
            if (report == null)
            {
                throw new InvalidOperationException("没有编号为 " + segmentReportId + " 的分部报告");
            }
            Fill(report);
            return report;
        }

        /// <summary>
        /// Overwrites the given object's row, version, caliber, item, flattened-item and
        /// display-content properties with freshly queried data.
        /// </summary>
        private static void Fill(SegmentRpt report)
        {
            // CellStyle is read raw with as byte[], so a NULL column (DBNull) becomes null instead
            // of throwing.
            report.SegmentRptDetails = DaoQuery.Query("select * from " + CfsTableFieldConst.SegmentRptDetailTableName + " where " + CfsTableFieldConst.SRD_CSR_ID + " = :id order by " +
                CfsTableFieldConst.SRD_CSRD_ORDER, r => new SegmentRptDetail
                {
                    Id = DaoQuery.Int(r, CfsTableFieldConst.SRD_CSRD_ID),
                    SegmentRptId = DaoQuery.Int(r, CfsTableFieldConst.SRD_CSR_ID),
                    SubjectCode = DaoQuery.Str(r, CfsTableFieldConst.SRD_CSRD_SUBCODE),
                    Title = DaoQuery.Str(r, CfsTableFieldConst.SRD_CSRD_TITLE),
                    SubType = DaoQuery.Int(r, CfsTableFieldConst.SRD_CSRD_SUBTYPE),
                    Formula = DaoQuery.Str(r, CfsTableFieldConst.SRD_CSRD_FORMULA),
                    Order = DaoQuery.Str(r, CfsTableFieldConst.SRD_CSRD_ORDER),
                    CellStyle = r[CfsTableFieldConst.SRD_CSRD_CELLSTYLE] as byte[]
                }, DaoQuery.Param("id", report.Id));
            // 行的版本即分部报告的版本
            object version = DaoQuery.Scalar("select max(" + CfsTableFieldConst.SRD_CSRD_VERGUID + ") from " + CfsTableFieldConst.SegmentRptDetailTableName + " where " +
                CfsTableFieldConst.SRD_CSR_ID + " = :id", DaoQuery.Param("id", report.Id));
            // When there are no rows, or every row's version is NULL, max returns NULL and
            // VersionGuid stays null.
            report.VersionGuid = version == null || version is DBNull ? null : version.ToString();
            report.SegmentRptQCs = DaoQuery.Query("select * from " + CfsTableFieldConst.QueryCaliberTableName + " where QC_SR_ID = :id order by QC_ORDER", r => new SegmentRptQC
            {
                Id = DaoQuery.Int(r, "QC_ID"),
                SegmentReportId = DaoQuery.Int(r, "QC_SR_ID"),
                Title = DaoQuery.Str(r, "QC_TITLE"),
                Order = DaoQuery.Str(r, "QC_ORDER"),
                Condition = DaoQuery.Int(r, "QC_Condition")
            }, DaoQuery.Param("id", report.Id));
            // One query per caliber fetches its items, each set sorted by item order.
            foreach (SegmentRptQC qc in report.SegmentRptQCs)
            {
                qc.SegmentRptQCItems = DaoQuery.Query("select * from " + CfsTableFieldConst.QueryCaliberItemTableName + " where QCI_QC_ID = :id order by QCI_ORDER", r => new SegmentRptQCItem
                {
                    Id = DaoQuery.Int(r, "QCI_ID"),
                    QueryCaliberId = DaoQuery.Int(r, "QCI_QC_ID"),
                    Title = DaoQuery.Str(r, "QCI_TITLE"),
                    Order = DaoQuery.Str(r, "QCI_ORDER"),
                    Formula = DaoQuery.Str(r, "QCI_FORMULA")
                }, DaoQuery.Param("id", qc.Id));
            }
            // Flattens the items caliber by caliber, keeping both orders. This list fixes the
            // column sequence for Grid, GetNewSegmentReport and the caliber-item lookups. For
            // example, caliber 1 with items a and b plus caliber 2 with item c gives columns a, b,
            // c.
            report.SegmentRptQCItems = report.SegmentRptQCs.SelectMany(qc => qc.SegmentRptQCItems).ToList();
            // Display contents are read without an order clause, so their sequence is whatever the
            // database returns.
            report.SegmentRptContents = DaoQuery.Query("select * from " + CfsTableFieldConst.SegmentRptContentTableName + " where " + CfsTableFieldConst.SRC_SRC_SR_ID + " = :id",
                r => new SegmentRptContent
                {
                    Id = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRD_ID),
                    SegmentRptId = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_SR_ID),
                    SegmentRptQCId = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_QC_ID),
                    SegmentRptQCItemId = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_QCI_ID),
                    ShowType = (ShowType)DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_SHOWTYPE),
                    ShowPosition = (ShowPosition)DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_SHOWPOSITION),
                    SegmentRptDetailId = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_SRDETAILID),
                    FieldId = DaoQuery.Int(r, CfsTableFieldConst.SRC_SRC_FD_ID)
                }, DaoQuery.Param("id", report.Id));
        }

        /// <summary>
        /// 分部报告定义的网格（Base64）：口径项为列，行为行，值格为空
        /// </summary>
        public string GridDataConvertToStr(int segmentReportId)
        {
            return GridDataToBase64(GetSegmentReport(segmentReportId));
        }

        /// <summary>
        /// Expects SegmentRptQCItems and SegmentRptDetails to be filled, as Fill does; a null list
        /// makes Grid throw on Count.
        /// </summary>
        public string GridDataToBase64(SegmentRpt segmentRpt)
        {
            return GridData.gridToBase64(Grid(segmentRpt));
        }

        private static GridData Grid(SegmentRpt segmentRpt)
        {
            // Each size gets one extra slot for the header row and column. As the setCellData
            // calls show, the first coordinate is the column. So item k lands in column k+1,
            // definition row j lands in row j+1, and cell (0,0) stays empty.
            GridData grid = new GridData(segmentRpt.SegmentRptQCItems.Count + 1, segmentRpt.SegmentRptDetails.Count + 1);
            for (int col = 0; col < segmentRpt.SegmentRptQCItems.Count; col++)
            {
                grid.setCellData(col + 1, 0, segmentRpt.SegmentRptQCItems[col].Title);
            }
            for (int row = 0; row < segmentRpt.SegmentRptDetails.Count; row++)
            {
                grid.setCellData(0, row + 1, segmentRpt.SegmentRptDetails[row].Title);
            }
            return grid;
        }

        #endregion

        #region 保存的数据

        /// <summary>
        /// Matches the six key columns that Key binds, so the two must use the same parameter
        /// names.
        /// </summary>
        private static string KeyFilter
        {
            get { return " where TSK_ID = :task and SQ = :period and DATAAREA = :area and DWZDM = :dw and CCCS_ID = :ver and CSR_ID = :sr"; }
        }

        private static IDaParameter[] Key(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            // A null data area is bound as an empty string, so null and empty address the same
            // saved rows.
            return new[] { DaoQuery.Param("task", taskId), DaoQuery.Param("period", period), DaoQuery.Param("area", dataArea ?? string.Empty), DaoQuery.Param("dw", dwzdm),
                DaoQuery.Param("ver", companyVersionId), DaoQuery.Param("sr", segmentReportId) };
        }

        public bool IsExistSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            // A key counts as existing only when it has a current version; a key with only a
            // history row counts as absent.
            return Saved(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, 1) != null;
        }

        /// <summary>
        /// 保存的当前版本（网格与分部报告版本）；没有时为 null
        /// </summary>
        public string[] GetCurrentSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Saved(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, 1);
        }

        /// <summary>
        /// 当前版本之前保存的版本；没有时为 null
        /// </summary>
        public string[] GetHistorySegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Saved(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, 0);
        }

        /// <summary>
        /// current is 1 for the current version and 0 for history. The result holds two columns,
        /// grid then version guid, taken from the first matching row.
        /// </summary>
        private static string[] Saved(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId, int current)
        {
            List<IDaParameter> parameters = Key(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId).ToList();
            parameters.Add(DaoQuery.Param("cur", current));
            return DaoQuery.QueryOne("select SRD_GRID, SRD_GUID from " + SavedTable + KeyFilter + " and SRD_ISCURRENT = :cur", r => new[] { DaoQuery.Str(r, "SRD_GRID"), DaoQuery.Str(r, "SRD_GUID") },
                parameters.ToArray());
        }

        /// <summary>
        /// 保存网格为当前版本：原当前版本成为历史版本（原历史版本不再保留）。updateType 为客户端的
        /// 状态（1 新建，0 重算已有的，2 修改当前的），保存总是如此
        /// </summary>
        public bool SaveSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId, string gridStr, int updateType, string girdGuid)
        {
            // An empty grid is rejected before any write, so the stored versions stay untouched.
            if (string.IsNullOrEmpty(gridStr))
            {
                return false;
            }
            // The order matters: the old history row is deleted first, then the current row is
            // demoted, then the new row is inserted. Demoting before deleting would delete the
            // version just demoted and leave no history.
            DaoQuery.Execute("delete from " + SavedTable + KeyFilter + " and SRD_ISCURRENT = 0", Key(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
            // The update has no current-flag filter; after the delete above, only the current row
            // is left to change.
            DaoQuery.Execute("update " + SavedTable + " set SRD_ISCURRENT = 0" + KeyFilter, Key(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
            List<IDaParameter> parameters = Key(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId).ToList();
            parameters.Add(DaoQuery.Param("grid", gridStr));
            parameters.Add(DaoQuery.Param("guid", girdGuid));
            parameters.Add(DaoQuery.Param("time", DateTime.Now));
            // Returns true only when the insert reports exactly one affected row.
            return DaoQuery.Execute("insert into " + SavedTable + " (TSK_ID, SQ, DATAAREA, DWZDM, CCCS_ID, CSR_ID, SRD_GRID, SRD_GUID, SRD_ISCURRENT, SRD_TIME) values " +
                "(:task, :period, :area, :dw, :ver, :sr, :grid, :guid, 1, :time)", parameters.ToArray()) == 1;
        }

        #endregion

        #region 计算

        private static string SessionKey(IContext context, int segmentId)
        {
            // Joins the session id and report id with |, so session s1 and report 7 give s1|7.
            // SessionClear relies on this exact layout.
            return context.Session.SessionId + "|" + segmentId;
        }

        /// <summary>
        /// 算出新的分部报告（网格与分部报告版本）：各行科目在各口径项单位上的期末值之和
        /// </summary>
        public string[] GetNewSegmentReport(IContext context, int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            // Report data is read through the context's simple access, which the row locator below
            // points at one unit at a time.
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            SegmentRpt report = GetSegmentReport(segmentReportId);
            Dictionary<string, Subject> subjects = new CttSIManager().GetSubjectInfo(taskId, period);
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            // Units outside the consolidation unit's range are skipped, even when a caliber item
            // names them.
            List<string> covered = Covered(taskId, period, dataArea, companyVersionId, dwzdm);
            GridData grid = Grid(report);
            for (int col = 0; col < report.SegmentRptQCItems.Count; col++)
            {
                // Columns follow the flattened caliber items. Within a column, each listed unit in
                // range is evaluated in formula order, and a code listed twice is added twice.
                foreach (string company in Companies(report.SegmentRptQCItems[col]).Where(covered.Contains))
                {
                    // Points the access at this unit and period before any Evaluate call, so every
                    // value read below belongs to this unit.
                    access.RowLocator = WorkPaperProvider.MasterKeys(access, task, period, company);
                    for (int row = 0; row < report.SegmentRptDetails.Count; row++)
                    {
                        Subject subject;
                        string code = report.SegmentRptDetails[row].SubjectCode;
                        // Three kinds of row are skipped and keep an empty cell: rows without a
                        // subject code, rows whose code is missing from the subject map, and rows
                        // whose subject has no closing field.
                        if (code == null || !subjects.TryGetValue(code, out subject) || string.IsNullOrEmpty(subject.FinalFiled))
                        {
                            continue;
                        }
                        // The running sum is stored as text in the cell, and an empty cell starts
                        // at zero. For example, units worth 100 and 50 make the cell "100" and
                        // then "150". Parse and ToString both use the current culture.
                        string text = grid.getCellData(col + 1, row + 1);
                        decimal sum = string.IsNullOrEmpty(text) ? 0m : decimal.Parse(text);
                        grid.setCellData(col + 1, row + 1, (sum + access.Evaluate(taskId, subject.FinalFiled).AsCurrency).ToString());
                    }
                }
            }
            // The result pairs the Base64 grid with the definition's version guid, the same shape
            // that Saved returns.
            string[] result = { GridData.gridToBase64(grid), report.VersionGuid };
            lock (Calculated)
            {
                // Replaces any earlier result for the same session and report.
                Calculated[SessionKey(context, segmentReportId)] = result;
            }
            return result;
        }

        /// <summary>
        /// 丢弃会话中算出的该分部报告
        /// </summary>
        public void SessionClear(IContext context, int segmentId)
        {
            lock (Calculated)
            {
                Calculated.Remove(SessionKey(context, segmentId));
            }
        }

        /// <summary>
        /// 丢弃会话中算出的全部分部报告
        /// </summary>
        public void SessionClear(IContext context)
        {
            lock (Calculated)
            {
                // Keys are copied with ToList before removal because a Dictionary cannot be
                // changed while its keys are being enumerated. The trailing | keeps session ab
                // from matching the keys of session abc.
                foreach (string key in Calculated.Keys.Where(k => k.StartsWith(context.Session.SessionId + "|")).ToList())
                {
                    Calculated.Remove(key);
                }
            }
        }

        /// <summary>
        /// 分部报告各口径项（键为“口径|口径项”）在合并单位范围内的单位（代码与名称）
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetSegmentCompany(IContext context, int taskId, string period, string dataArea, int segmentReportId, string dwzdm, int companyVersionId)
        {
            // Unit names come from the consolidation units of the given unit version. They are
            // grouped by code, so duplicates keep the first name, and the code stands in when the
            // name is null.
            Dictionary<string, string> names = new ManualCalcOpProvider().GetCompanys(context, taskId, period, dataArea, companyVersionId, dwzdm)
                .GroupBy(c => c.DWZDM).ToDictionary(g => g.Key, g => g.First().CompanyName ?? g.Key);
            Dictionary<string, Dictionary<string, string>> companies = new Dictionary<string, Dictionary<string, string>>();
            foreach (SegmentRptQCItem item in GetSegmentReport(segmentReportId).SegmentRptQCItems)
            {
                // Each key combines caliber id and item id as caliber|item. Units missing from the
                // name map are dropped, so an item may map to an empty dictionary.
                companies[item.QueryCaliberId + "|" + item.Id] = Companies(item).Where(names.ContainsKey).ToDictionary(c => c, c => names[c]);
            }
            return companies;
        }

        /// <summary>
        /// 一个口径项在合并单位范围内的单位代码（type 为客户端的维度类型标志，口径项已定出单位）
        /// </summary>
        public string[] GetShowCompaniesCode(int taskId, string period, string dataArea, int segmentReportId, string dwzdm, int companyVersionId, string caliber, string caliberItem, string type)
        {
            // caliber and caliberItem are compared as strings against the integer ids, so 7
            // matches but 07 does not.
            SegmentRptQCItem item = GetSegmentReport(segmentReportId).SegmentRptQCItems.FirstOrDefault(i => i.QueryCaliberId.ToString() == caliber && i.Id.ToString() == caliberItem);
            if (item == null)
            {
                // No matching item gives an empty array, not null.
                return new string[0];
            }
            List<string> covered = Covered(taskId, period, dataArea, companyVersionId, dwzdm);
            return Companies(item).Where(covered.Contains).ToArray();
        }

        /// <summary>
        /// 分部报告格中的抵销分录（各带其明细）
        /// </summary>
        public List<CttSubItems> GetSegmentReportDetail(IContext context, int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId, List<int> siIdList)
        {
            List<string> covered = Covered(taskId, period, dataArea, companyVersionId, dwzdm);
            // Entries are read for every unit in range and kept only when their Ccss_Id is in
            // siIdList, so a null list yields an empty result.
            return new CttSIManager().GetCttRecordInfo(context, taskId, period, dataArea, covered, null, companyVersionId)
                .Where(i => siIdList != null && siIdList.Contains(i.Ccss_Id)).ToList();
        }

        /// <summary>
        /// 查询窗口的科目字段：所给科目（isCalcSub 时连同其下级科目）的期末字段；没有所给科目时为体系的全部科目
        /// </summary>
        public List<QueryField> GetFieldInfo(int taskId, string period, bool isCalcSub, string subjectCode)
        {
            // With isCalcSub, only direct children (ParentCode equal to the code) are added, not
            // deeper levels. Subjects without a closing field are dropped, and each field's Code
            // is the closing field name rather than the subject code.
            return new CttSIManager().GetSubjectInfo(taskId, period).Values
                .Where(s => string.IsNullOrEmpty(subjectCode) || s.SubjectCode == subjectCode || (isCalcSub && s.ParentCode == subjectCode))
                .Where(s => !string.IsNullOrEmpty(s.FinalFiled))
                .Select(s => new QueryField { FieldType = QueryFieldType.Subject, Code = s.FinalFiled, Title = s.SubjectName }).ToList();
        }

        /// <summary>
        /// 口径项公式中的单位代码
        /// </summary>
        private static IEnumerable<string> Companies(SegmentRptQCItem item)
        {
            // A null formula yields no units. For example, "A01, A02;;A03" gives A01, A02 and A03,
            // because empty pieces are dropped before trimming.
            return (item.Formula ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim());
        }

        /// <summary>
        /// 合并单位在单位版本中的范围（本身与下级单位）
        /// </summary>
        private static List<string> Covered(int taskId, string period, string dataArea, int companyVersionId, string dwzdm)
        {
            // Only the unit codes are kept; callers filter with List.Contains, a linear search for
            // each lookup.
            return new CompanyQueryController().GetAllChildrenCompanys(taskId, period, dataArea, companyVersionId, 0, dwzdm, true).Select(c => c.Code).ToList();
        }

        #endregion
    }
}
