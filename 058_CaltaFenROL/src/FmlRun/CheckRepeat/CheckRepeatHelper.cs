/*
 * Finds rows in a form's storage table whose chosen field values repeat among the entities the
 * user may see for one task, period and data area, then shows them as a paged grid or bulk-rejects
 * the entities involved. CheckRepeatByForm does the core work: it resolves the form's single
 * storage table, loads the user's leaf entities into a temporary table while caching their titles,
 * and runs a grouped "having count(*)>1" subquery joined back to the table, returning one
 * dictionary per row keyed by field code. The SQL builders set _dwField, _versionField and
 * _fieldDefines as side effects, so GetGridData and RejectRepeatEntitys read those fields only
 * after calling CheckRepeatByForm. Rows come ordered by the checked fields and then the entity
 * code, so equal value combinations arrive as consecutive runs, which the callers turn into merged
 * cells or reject groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl;
using System.Data;
using CaltaFen.Nep.DA;
using com.miletra.expression.common;
using com.miletra.authority;
using com.miletra.grid;
using com.miletra.util;
using CaltaFen.Nep.Extensions;
using System.Web;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using Font = System.Drawing.Font;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI;
using com.miletra.authority.security;

namespace CaltaFen.ROL.FmlRun.CheckRepeat
{
    /// <summary>
    /// 重复数据检查类
    /// </summary>
    public class CheckRepeatHelper
    {
        /// <summary>
        /// Number of data rows per grid page. GetGridData also reuses it as the width of the
        /// sequence-number column.
        /// </summary>
        private const int PageSize = 50;
        /// <summary>
        /// Separator used to join a row's checked values into one group key, and to split that key
        /// back into values in RejectRepeatEntitys.
        /// </summary>
        private const string Const_FieldSplit = "###";
        /// <summary>
        /// Alias of the storage table in the outer query built by GetGroupSql.
        /// </summary>
        private const string Const_TableAlias = "tss";
        /// <summary>
        /// Alias of the joined subquery that lists only the value combinations occurring more than
        /// once.
        /// </summary>
        private const string Const_SubTableAlias = "tt";
        /// <summary>
        /// Alias of the storage table in the innermost select, which trims the checked columns
        /// before grouping.
        /// </summary>
        private const string Const_ChildGroupTableAlias = "ff";
        /// <summary>
        /// Alias of the derived table that is grouped by the trimmed checked columns.
        /// </summary>
        private const string Const_ParentGroupTableAlias = "gg";

        /// <summary>
        /// 单位标题缓存
        /// </summary>
        private Dictionary<string, string> _dwTitleCache = new Dictionary<string, string>();
        /// <summary>
        /// 任务ID
        /// </summary>
        private int _taskId;
        /// <summary>
        /// Loaded once in the constructor. Its MasterEntitiesID list is scanned by GetDWEntityView
        /// to find the entity and version dimensions.
        /// </summary>
        private TaskDefine _taskDefine;
        /// <summary>
        /// 时期
        /// </summary>
        private string _period;
        /// <summary>
        /// 数据分区
        /// </summary>
        private string _dataArea;
        /// <summary>
        /// 当前表单中的主维度指标
        /// </summary>
        private List<FieldDefine> _fieldDefines;

        /// <summary>
        /// Supplies the DAO, entity queries and authority checks for every database call in this
        /// class.
        /// </summary>
        private IContext _context;
        /// <summary>
        /// 版本ID
        /// </summary>
        private int _defaultVersionId;
        /// <summary>
        /// 存储表定义
        /// </summary>
        private TableDefine _tableDefine;
        /// <summary>
        /// 组织机构指标定义
        /// </summary>
        private FieldDefine _dwField;

        /// <summary>
        /// Set by BuildMasterKeys only when the task has a version dimension and the table has a
        /// business key of that dimension. GetGridData then shows it as an extra column.
        /// </summary>
        private FieldDefine _versionField;
        /// <summary>
        /// 初始化重复数据检查
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="dataArea">数据分区</param>
        /// <param name="context">上下文</param>
        public CheckRepeatHelper(int taskId, string period, string dataArea, IContext context)
        {
            // The task is read through the authority-aware view controller, so a task the user
            // cannot see comes back null and the constructor throws.
            this._taskId = taskId;
            IRunTimeViewCtlWithAuthority rtView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine task = rtView.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new ArgumentException("获取不到任务信息");
            }
            this._taskDefine = task;
            this._period = period;
            this._dataArea = dataArea;
            this._context = context;
            // The version filter in BuildMasterKeys writes this id as a literal. It stays 0 unless
            // the second constructor overrides it.
            this._defaultVersionId = 0;
            // Filled only by GetGroupSql, after the SQL has been built. Until CheckRepeatByForm
            // runs, it stays empty.
            this._fieldDefines = new List<FieldDefine>();
            this._versionField = null;
            this._dwTitleCache = new Dictionary<string, string>();
        }

        /// <summary>
        /// 新建重复数据检查
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="context"></param>
        /// <param name="versionId"></param>
        public CheckRepeatHelper(int taskId, string period, string dataArea, IContext context, int versionId)
            : this(taskId, period, dataArea, context)
        {
            // Runs after the chained constructor, so the task lookup and field setup are already
            // done when the version id is stored.
            this._defaultVersionId = versionId;
        }

        /// <summary>
        /// 批量退回重复值的单位
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldCodes"></param>
        public string RejectRepeatEntitys(int formId, List<string> fieldCodes)
        {
            // Runs the duplicate query first. This also sets _tableDefine, _dwField, _fieldDefines
            // and the title cache that the rest of this method reads.
            List<Dictionary<string, string>> result = this.CheckRepeatByForm(formId, fieldCodes);
            // _dwField is assigned while the SQL is being built. This guard stops the
            // message-building steps below from dereferencing it.
            if (this._dwField == null)
            {
                return "获取单位指标失败，无法进行重复数据检查。";
            }
            if (result.Count == 0)
            {
                return "未检查到重复数据，不需要进行批量退回。";
            }
            //所有检查的列字段
            HashSet<string> all = new HashSet<string>();
            HashSet<string> enums = new HashSet<string>();
            // `all` follows the order of _fieldDefines, which is the column order of the query.
            // `enums` holds the checked fields that refer to another field (ReferField > 0), whose
            // stored codes are shown as captions.
            foreach (var f in this._fieldDefines)
            {
                if (!all.Contains(f.Code))
                {
                    all.Add(f.Code);
                }
                if (f.ReferField > 0 && !enums.Contains(f.Code))
                {
                    enums.Add(f.Code);
                }
            }
            //枚举指标值缓存
            var enumFieldValues = this.GetEnumTitleCache(enums);

            // Groups the entity codes by group key. Because rows are sorted by the checked values,
            // every change of key ends a group. For example, rows A(x), B(x), C(y) give "x"→[A,B]
            // and "y"→[C].
            Dictionary<string, List<string>> rejectDatasDic = new Dictionary<string, List<string>>();
            string flag = null;
            StringBuilder sbFlag = new StringBuilder();
            List<string> lstEntitys = new List<string>();
            foreach (var dic in result)
            {
                // Reuses one builder for every row. Resetting the length clears the previous row's
                // key.
                sbFlag.Length = 0;
                bool hasValue = false;
                foreach (var d in dic)
                {
                    var code = d.Key;
                    if (all.Contains(code))
                    {
                        if (hasValue)
                        {
                            sbFlag.Append(Const_FieldSplit);
                        }
                        sbFlag.Append(d.Value);
                        hasValue = true;
                    }
                    // The entity code of the current row goes into the list before the keys are
                    // compared. That is why a key change has to pop this last entry and move it
                    // into the new group.
                    if (code.Equals(this._dwField.Code))
                    {
                        lstEntitys.Add(d.Value);
                    }
                }
                // On the first row there is no earlier key, so this row simply starts the first
                // group.
                if (flag == null)
                {
                    flag = sbFlag.ToString();
                }
                else
                {
                    if (!flag.Equals(sbFlag.ToString()))
                    {
                        // Trace for C(y) after A(x), B(x): the list is [A,B,C]. C is popped,
                        // "x"→[A,B] is stored, and a new list [C] starts with flag "y".
                        string lastValue = lstEntitys[lstEntitys.Count - 1];
                        lstEntitys.RemoveAt(lstEntitys.Count - 1);
                        // If a key is already stored, its first list is kept and the later list is
                        // dropped.
                        if (!rejectDatasDic.ContainsKey(flag))
                        {
                            rejectDatasDic.Add(flag, lstEntitys);
                        }
                        //重新生成退回数据的dic
                        lstEntitys = new List<string>();
                        lstEntitys.Add(lastValue);
                        flag = sbFlag.ToString();
                    }
                }
            }
            // Stores the last open group. The loop never stores it, and result is non-empty here,
            // so flag is not null.
            if (!rejectDatasDic.ContainsKey(flag))
            {
                rejectDatasDic.Add(flag, lstEntitys);
            }
            var rtDataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var formDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
            Dictionary<string, string> keyMessageDic = new Dictionary<string, string>();

            foreach (KeyValuePair<string, List<string>> dic in rejectDatasDic)
            {
                // Splits the key back into values. Index flagIndex must line up with the order of
                // `all`, since both come from the same field order.
                string[] rowFlags = dic.Key.Split(new string[] { Const_FieldSplit }, StringSplitOptions.None);
                StringBuilder enumNamesBuilder = new StringBuilder();
                // Despite its name, isFirst becomes true after the first entry is written, so "、"
                // is placed only between entries.
                bool isFirst = false;
                int flagIndex = 0;
                foreach (string f in all)
                {
                    var d = rtDataCtrl.QueryFieldByCodeInTable(f, this._tableDefine.ID);
                    var value = rowFlags[flagIndex];
                    // Stored enumeration codes are swapped for their captions when the cache knows
                    // them. Unknown codes are shown as stored.
                    if (enums.Contains(f) && enumFieldValues.ContainsKey(f))
                    {
                        Dictionary<string, string> enumDic = enumFieldValues[f];
                        if (enumDic.ContainsKey(value))
                        {
                            value = enumDic[value];
                        }
                    }
                    if (isFirst)
                    {
                        enumNamesBuilder.Append("、");
                    }
                    // Each entry reads "title（code）：value", for example "金额（AMT）：100".
                    enumNamesBuilder.AppendFormat("{0}（{1}）：{2}", d.Title, f, value);
                    isFirst = true;
                    flagIndex++;
                }
                // An entity with several rows in the same group appears several times in the list.
                // tmp makes sure it gets only one message for that group.
                HashSet<string> tmp = new HashSet<string>();
                List<string> rejcectKeys = dic.Value;
                foreach (var rejectKey in rejcectKeys)
                {
                    if (!tmp.Contains(rejectKey))
                    {
                        tmp.Add(rejectKey);
                        // Lists the titles of the other entities in the group. A second row of the
                        // entity itself is marked as itself; see GetDWTitleList.
                        string dws = this.GetDWTitleList(rejectKey, rejcectKeys);
                        StringBuilder sbKeyValue = new StringBuilder();
                        sbKeyValue.Append("本单位与单位");
                        sbKeyValue.AppendFormat("【{0}】", dws);
                        sbKeyValue.AppendFormat("在表单【{0}（{1}）】中存在重复数据，具体数据为：", formDefine.Title, formDefine.Code);
                        sbKeyValue.AppendFormat("【{0}】\r\n", enumNamesBuilder);
                        // An entity found in several duplicate groups gets one combined message.
                        // Inserting the earlier text at position 0 keeps the earlier groups first,
                        // with each group ending in "\r\n".
                        if (keyMessageDic.ContainsKey(rejectKey))
                        {
                            sbKeyValue.Insert(0, keyMessageDic[rejectKey]);
                            keyMessageDic[rejectKey] = sbKeyValue.ToString();
                        }
                        else
                        {
                            keyMessageDic.Add(rejectKey, sbKeyValue.ToString());
                        }
                    }
                }
            }
            // Every entity that received a message is a candidate for rejection. The state list is
            // read by index, so entry i is matched to rejectEntitys[i].
            List<string> rejectEntitys = keyMessageDic.Keys.ToList();
            List<RolDataState> rejectEnsYttyState = DataUploadManager.Instance.GetEntitiesState(this._taskId, this._period, this._dataArea, rejectEntitys);
            //批量退回只退回已上报、已确认的数据
            for (int i = rejectEnsYttyState.Count - 1; i >= 0; i--)
            {
                if (rejectEnsYttyState[i] != RolDataState.Uploaded
                    && rejectEnsYttyState[i] != RolDataState.Confirmed)
                {
                    string key = rejectEntitys[i];
                    if (keyMessageDic.ContainsKey(key))
                    {
                        keyMessageDic.Remove(key);
                    }
                    rejectEntitys.RemoveAt(i);
                }
            }
            // Each rejected entity is sent with its own message text. The method returns one entry
            // per successful rejection, and the count comparison below relies on that.
            string[] result1 = DataUploadManager.Instance.RejectBatch(this._context, this._taskId, this._period, this._dataArea, rejectEntitys, keyMessageDic, false);
            string returnValue;
            // When fewer entities were rejected than requested, the message gives both counts. For
            // example, 5 requested and 3 returned reads as "共需要退回单位5家，实际成功退回3家".
            if (result1.Length == rejectEntitys.Count)
            {
                returnValue = string.Format("批量退回成功，共退回单位{0}家。", rejectEntitys.Count);
            }
            else
            {
                returnValue = string.Format("批量退回完成，共需要退回单位{0}家，实际成功退回{1}家，失败原因可能是当前用户对失败的单位无审批权限。", rejectEntitys.Count, result1.Length);
            }
            return returnValue;
        }

        /// <summary>
        /// 获取重复单位的标题
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="entityList"></param>
        /// <returns></returns>
        private string GetDWTitleList(string entityKey, List<string> entityList)
        {
            // Builds the title text of the entities that share a group with entityKey. Only codes
            // with a cached title are included, and tmp keeps each code from appearing twice.
            HashSet<string> tmp = new HashSet<string>();
            int currentCount = 0;
            // With two or fewer entries, the method returns a single title, the last one that
            // qualifies. For [A,B] and key A the result is B's title. For [A,A] it is A's title
            // with the "（自身）" (self) suffix.
            if (entityList.Count <= 2)
            {
                string single = string.Empty;
                foreach (string s in entityList)
                {
                    // Only the first occurrence of entityKey is skipped. Any later occurrence
                    // means the entity has more rows in the group, and it is listed with the self
                    // suffix.
                    if (entityKey.Equals(s) && currentCount == 0)
                    {
                        currentCount++;
                        continue;
                    }
                    else
                    {
                        if (this._dwTitleCache.ContainsKey(s) && !tmp.Contains(s))
                        {
                            if (!tmp.Contains(s))
                            {
                                tmp.Add(s);
                            }
                            single = string.Format("{0}{1}", this._dwTitleCache[s], (entityKey.Equals(s) ? "（自身）" : string.Empty));
                        }
                    }
                }
                return single;
            }
            else
            {
                // With more entries, the titles are joined with "、". For example, [A,B,A,C] with
                // key A gives "B、A（自身）、C".
                StringBuilder sb = new StringBuilder();
                bool isFirst = false;
                foreach (string s in entityList)
                {
                    if (entityKey.Equals(s) && currentCount == 0)
                    {
                        currentCount++;
                        continue;
                    }
                    else
                    {
                        if (this._dwTitleCache.ContainsKey(s) && !tmp.Contains(s))
                        {
                            if (!tmp.Contains(s))
                            {
                                tmp.Add(s);
                            }
                            if (isFirst)
                            {
                                sb.Append("、");
                            }
                            sb.AppendFormat("{0}{1}", this._dwTitleCache[s], (entityKey.Equals(s) ? "（自身）" : string.Empty));
                            isFirst = true;
                        }
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 根据表单ID获取重复数据报表
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="fieldCodes">指标列表</param>
        /// <param name="isExport">是否是导出报表</param>
        /// <param name="pageIndex">页码值</param>
        /// <param name="totalCount">总数量</param>
        /// <param name="pageCount">页数</param>
        /// <returns></returns>
        public GridData GetGridData(int formId, List<string> fieldCodes, bool isExport, ref int pageIndex, out int totalCount, out int pageCount)
        {
            // Builds a read-only grid: hidden row and column 0, a header row, a sequence column,
            // then the entity, version and business-key columns followed by the checked fields.
            // Runs of equal checked values are merged vertically.
            var rtDataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            List<Dictionary<string, string>> result = this.CheckRepeatByForm(formId, fieldCodes);
            // totalCount and pageCount are set before the empty check, so callers get 0 and 0 even
            // when the method returns null.
            totalCount = result.Count;
            if (isExport)
            {
                pageCount = 1;
            }
            else
            {
                // Rounds up. For example, 120 rows give 120 / 50 = 2 with a remainder of 20, so 3
                // pages. Exactly 100 rows give 2 pages.
                pageCount = totalCount % PageSize == 0 ? totalCount / PageSize : totalCount / PageSize + 1;
            }
            if (result.Count == 0)
            {
                return null;
            }
            //系统表字段
            List<FieldDefine> lstSysFields = new List<FieldDefine>();
            // System columns come first: the entity, the optional version, then the remaining
            // business keys. Keys of the sequence-number and period dimensions are left out.
            lstSysFields.Add(this._dwField);
            if (this._versionField != null)
            {
                lstSysFields.Add(this._versionField);
            }
            IDataAssist dataAssist = DefaultDataAccessProvider.NewDataAssist(this._context);
            foreach (var id in this._tableDefine.BizKeyFieldsID)
            {
                var fDef = rtDataCtrl.QueryFieldDefine(id);
                if (!lstSysFields.Contains(fDef))
                {
                    var dimension = dataAssist.GetFieldDimensionName(fDef);
                    if (!dimension.Equals("序号")
                        && !dimension.Equals("时期"))
                    {
                        lstSysFields.Add(fDef);
                    }
                }
            }
            //所有检查的列字段
            HashSet<string> all = new HashSet<string>();
            HashSet<string> referFields = new HashSet<string>();
            foreach (var f in this._fieldDefines)
            {
                if (!all.Contains(f.Code))
                {
                    all.Add(f.Code);
                }
                if (f.ReferField > 0 && !referFields.Contains(f.Code))
                {
                    referFields.Add(f.Code);
                }
            }
            //枚举指标值缓存
            var valueCache = this.GetEnumTitleCache(referFields);
            //显示的列字段
            List<FieldDefine> showLst = lstSysFields;
            showLst.AddRange(this._fieldDefines);
            // pageIndex is passed by ref, so the caller sees the corrected page. It is reset to
            // the first page when negative, when everything fits on one page, or when exporting.
            if (pageIndex < 0 || result.Count <= PageSize || isExport)
            {
                pageIndex = 0;
            }
            int startRow = pageIndex * PageSize;
            // A page past the end falls back to the first page instead of producing an empty grid.
            if (startRow >= result.Count)
            {
                pageIndex = 0;
                startRow = 0;
            }
            // Data rows on this page plus one header row. For 120 rows, page 2 starts at 100,
            // leaves 20 rows and gives 21. Page 0 gives 51. A 30-row result gives 31.
            int gridRowNum = result.Count > PageSize ? (result.Count - startRow) > PageSize ? PageSize + 1 : (result.Count - startRow) + 1 : result.Count + 1;
            if (isExport)
            {
                // An export puts every row on one sheet.
                gridRowNum = result.Count + 1;
            }
            // Adds one extra column and one extra row for the hidden column 0 and row 0. Content
            // starts at column 1 and row 1.
            GridData gridData = new GridData(showLst.Count + 2, gridRowNum + 1);
            gridData.setRowVisible(0, false);
            gridData.setColVisible(0, false);
            gridData.ScrollTopCol = 0;
            gridData.ScrollTopRow = 0;
            gridData.setColWidths(1, PageSize);
            gridData.setColWidths(2, 120);
            //设置列头
            int curCol = 1;
            int currentRow = 1;
            // fieldsPos maps a field code to the first column showing it. posAndFields maps that
            // first column to any later columns with the same code, so they can be filled from it
            // afterwards.
            var fieldsPos = new Dictionary<string, int>();
            var posAndFields = new Dictionary<int, List<int>>();
            var rowGridCell = gridData.getCell(curCol, currentRow);
            rowGridCell.CellData = "序号";
            rowGridCell.HorzAlign = (int)TextAlignments.Center;
            rowGridCell.VertAlign = (int)TextAlignments.Center;
            rowGridCell.CanModify = false;
            rowGridCell.SilverHead = true;
            gridData.setCell(rowGridCell);
            curCol++;

            foreach (var d in showLst)
            {
                rowGridCell = gridData.getCell(curCol, currentRow);
                if (d.ID == this._dwField.ID)
                {
                    rowGridCell.CellData = "单位标题";
                }
                else
                {
                    rowGridCell.CellData = d.Title;
                }
                rowGridCell.HorzAlign = (int)TextAlignments.Center;
                rowGridCell.VertAlign = (int)TextAlignments.Center;
                rowGridCell.SilverHead = true;
                rowGridCell.CanModify = false;
                // Widens the column when the header title is wider than the current width. Header
                // widths are not capped.
                int width = this.GetStringWidth(rowGridCell.FontName, rowGridCell.FontSize, rowGridCell.FontBold ? FontStyle.Bold : FontStyle.Regular, rowGridCell.CellData);
                if (width > gridData.getColWidths(curCol))
                {
                    gridData.setColWidths(curCol, width);
                }
                gridData.setCell(rowGridCell);
                var rowcode = d.Code;
                if (!fieldsPos.ContainsKey(rowcode))
                {
                    fieldsPos.Add(rowcode, curCol);
                }
                else
                {
                    var keyPos = fieldsPos[rowcode];
                    List<int> cols;
                    if (posAndFields.TryGetValue(keyPos, out cols))
                    {
                        if (cols.Contains(curCol))
                        {
                            cols.Add(curCol);
                        }
                    }
                    else
                    {
                        cols = new List<int>();
                        cols.Add(curCol);
                        posAndFields.Add(keyPos, cols);
                    }
                }
                curCol++;
            }
            //设置数据
            currentRow = 2;
            int lastRowIdx = currentRow;
            string currentValue = null;
            StringBuilder sBcheckValue = new StringBuilder();
            // i counts the rows placed on this page, while startRow walks through the result list
            // from the first row of the page.
            for (int i = 0; startRow < result.Count; startRow++, i++)
            {
                //超过当前最大显示数量则跳出
                if ((i >= PageSize && !isExport) || currentRow > gridRowNum)
                {
                    break;
                }
                var dic = result[startRow];
                curCol = 1;
                rowGridCell = gridData.getCell(curCol, currentRow);
                // The sequence number is the overall result index, so page 2 starts at 51.
                rowGridCell.CellData = (startRow + 1).ToString();
                rowGridCell.HorzAlign = (int)TextAlignments.Center;
                rowGridCell.VertAlign = (int)TextAlignments.Center;
                rowGridCell.CanModify = false;
                gridData.setCell(rowGridCell);
                sBcheckValue.Length = 0;
                //所有检查的值
                bool hasValue = false;
                foreach (var d in dic)
                {
                    var rowcode = d.Key;
                    // The trimmed value is both what is displayed and, for checked fields, part of
                    // the merge key.
                    var value = d.Value.Trim();
                    if (fieldsPos.ContainsKey(rowcode))
                    {
                        curCol = fieldsPos[rowcode];
                        rowGridCell = gridData.getCell(curCol, currentRow);
                        var fDef = rtDataCtrl.QueryFieldByCodeInTable(rowcode, this._tableDefine.ID);
                        // Numeric field types use the Back horizontal alignment. All other types
                        // use Fore.
                        if (fDef.Type == FieldType.Integer
                            || fDef.Type == FieldType.Decimal
                            || fDef.Type == FieldType.Float_Point)
                        {
                            rowGridCell.HorzAlign = (int)TextAlignments.Back;
                        }
                        else
                        {
                            rowGridCell.HorzAlign = (int)TextAlignments.Fore;
                        }
                        rowGridCell.VertAlign = (int)TextAlignments.Center;
                        rowGridCell.SilverHead = false;
                        //如果是单位代码
                        if (this._dwField.Code.Equals(rowcode) && this._dwTitleCache.ContainsKey(d.Value))
                        {
                            rowGridCell.CellData = this._dwTitleCache[d.Value].Trim();
                            value = rowGridCell.CellData;
                            rowGridCell.HorzAlign = (int)TextAlignments.Fore;
                        }
                        else
                        {
                            if (!isExport)
                            {
                                // Stored text is HTML-encoded for display. Exported values are
                                // written as stored.
                                rowGridCell.CellData = HttpUtility.HtmlEncode(value);
                            }
                            else
                            {
                                rowGridCell.CellData = value;
                            }
                        }
                        //枚举类型
                        if (referFields.Contains(rowcode) && valueCache.ContainsKey(rowcode))
                        {
                            var dicEnums = valueCache[rowcode];
                            if (dicEnums.ContainsKey(d.Value))
                            {
                                rowGridCell.CellData = dicEnums[d.Value].Trim();
                                value = rowGridCell.CellData;
                            }
                        }
                        // Widens the column to fit the text, up to at most 350.
                        int width = this.GetStringWidth(rowGridCell.FontName, rowGridCell.FontSize, rowGridCell.FontBold ? FontStyle.Bold : FontStyle.Regular, value);
                        if (width > gridData.getColWidths(curCol))
                        {
                            if (width > 350)
                            {
                                gridData.setColWidths(curCol, 350);
                            }
                            else
                            {
                                gridData.setColWidths(curCol, width);
                            }
                        }
                        //行都设置为不可编辑
                        rowGridCell.CanModify = false;
                        gridData.setCell(rowGridCell);
                    }
                    // The merge key is built from the displayed text, so captions and titles
                    // decide which rows count as equal here.
                    if (all.Contains(rowcode))
                    {
                        if (hasValue)
                        {
                            sBcheckValue.Append(Const_FieldSplit);
                        }
                        sBcheckValue.Append(value.Trim());
                        hasValue = true;
                    }
                }
                //如果为空
                if (currentValue == null)
                {
                    currentValue = sBcheckValue.ToString();
                }
                //与之前数据不一致 需要新建列的合并
                else if (!currentValue.Equals(sBcheckValue.ToString()))
                {
                    foreach (var field in all)
                    {
                        if (fieldsPos.ContainsKey(field))
                        {
                            curCol = fieldsPos[field];
                            gridData.mergeCells(curCol, lastRowIdx, curCol, currentRow - 1);
                        }
                    }
                    lastRowIdx = currentRow;
                    currentValue = sBcheckValue.ToString();
                }
                currentRow++;
            }
            //更新最后的值
            foreach (var field in all)
            {
                if (fieldsPos.ContainsKey(field))
                {
                    curCol = fieldsPos[field];
                    gridData.mergeCells(curCol, lastRowIdx, curCol, currentRow - 1);
                }
            }
            int rowCount = gridData.RowCount;
            //对重复指标的列同步数据和宽度
            foreach (var p in posAndFields)
            {
                var cols = p.Value;
                currentRow = 2;
                while (currentRow < rowCount)
                {
                    var firstGridCell = gridData.getCellEx(p.Key, currentRow);
                    var rowSpan = firstGridCell.RowSpan;
                    foreach (var c in cols)
                    {
                        var rowGrid = gridData.getCell(c, currentRow);
                        rowGrid.CellData = firstGridCell.CellData;
                        rowGrid.HorzAlign = firstGridCell.HorzAlign;
                        rowGrid.VertAlign = (int)TextAlignments.Center;
                        rowGrid.SilverHead = false;
                        rowGrid.CanModify = false;
                        gridData.setCell(rowGrid);
                        if (rowSpan > 1)
                        {
                            gridData.mergeCells(c, currentRow, c, currentRow + rowSpan - 1);
                        }
                    }
                    currentRow = currentRow + rowSpan;
                }
                // The copied columns take the first column's width, since measuring skipped them.
                foreach (var c in cols)
                {
                    gridData.setColWidths(c, gridData.getColWidths(p.Key));
                }
            }

            // The scroll position is set to 0 while the grid is being filled and moved to row and
            // column 2 only after all content is in place.
            gridData.ScrollTopCol = 2;
            gridData.ScrollTopRow = 2;
            return gridData;
        }



        /// <summary>
        /// 获取字符串长度
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="fontSize"></param>
        /// <param name="style"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public int GetStringWidth(string fontName, int fontSize, FontStyle style, string text)
        {
            // Measures the text with the given font through WinForms TextRenderer. The 5 extra
            // pixels keep the last character from being clipped.
            Font ff = new Font(fontName, fontSize, style);
            return TextRenderer.MeasureText(text, ff).Width + 5;//不加宽度，末尾的字无法显示
        }

        /// <summary>
        /// 储存枚举值的缓存
        /// </summary>
        /// <param name="enumFieldCodes">指标代码列表</param>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, string>> GetEnumTitleCache(HashSet<string> enumFieldCodes)
        {
            // For each enumeration field, follows its reference chain to the final field, takes
            // the first entity view of that field's table that has no row filter, and loads that
            // view's key-to-caption map.
            var dataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            var runTimeCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var resultCache = new Dictionary<string, Dictionary<string, string>>();
            foreach (var fieldCode in enumFieldCodes)
            {
                var fieldDefine = dataCtrl.QueryFieldByCodeInTable(fieldCode, this._tableDefine.ID);
                // A field that no longer resolves in the table, or that has stopped referring to
                // another field, is skipped.
                if (fieldDefine != null && fieldDefine.ReferField > 0)
                {
                    var refFieldDefine = this.GetRefField(fieldDefine.ReferField, dataCtrl);
                    if (refFieldDefine != null)
                    {
                        var refTableDefine = dataCtrl.QueryTableDefine(refFieldDefine.OwnerTableID);
                        if (refTableDefine != null)
                        {
                            var lstEntity = runTimeCtrl.GetEntityViewByTable(refFieldDefine.OwnerTableID);
                            EntityViewDefine entityView = null;
                            // Views with a row filter are passed over so that every stored code
                            // can find a caption. If no view qualifies, the field gets no entry.
                            foreach (var ety in lstEntity)
                            {
                                if (string.IsNullOrEmpty(ety.RowFilterExpr))
                                {
                                    entityView = ety;
                                    break;
                                }
                            }
                            if (entityView != null)
                            {
                                var dic = this.GetEnumDictByEntityView(entityView);
                                // Empty maps are not stored, so callers see the field as uncached
                                // and show raw values.
                                if (!resultCache.ContainsKey(fieldCode) && dic.Count > 0)
                                {
                                    resultCache.Add(fieldCode, dic);
                                }
                            }
                        }
                    }
                }
            }
            return resultCache;
        }

        /// <summary>
        /// 根据实体视图获取枚举值的标题和代码对应的字典
        /// </summary>
        /// <param name="entityView"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetEnumDictByEntityView(EntityViewDefine entityView)
        {
            // Reads every row of the view for the current task and data area, with row authority
            // filtering turned off.
            Dictionary<string, string> dicValue = new Dictionary<string, string>();
            IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(this._context);
            eq.EntityView = entityView;
            eq.DataAreaCode = this._dataArea;
            eq.DefaultTaskId = this._taskId;
            eq.FilterRowByAuthority = false;
            // -1 is passed as the authority operation set, together with FilterRowByAuthority =
            // false.
            eq.AuthorityOperations = -1;
            using (IEntityTable et = eq.ExecuteReader(this._context))
            {
                var lst = et.GetAllRows();
                foreach (var d in lst)
                {
                    // The first row for a key wins. A row without a caption maps the key to
                    // itself.
                    if (!dicValue.ContainsKey(d.EntityKeyData))
                    {
                        if (string.IsNullOrEmpty(d.RowCaption))
                        {
                            dicValue.Add(d.EntityKeyData, d.EntityKeyData);
                        }
                        else
                        {
                            dicValue.Add(d.EntityKeyData, d.RowCaption);
                        }
                    }
                }
            }
            return dicValue;
        }

        /// <summary>
        /// 查询枚举引用的指标
        /// </summary>
        /// <param name="referField">枚举的指标ID</param>
        /// <param name="dataCtrl">数据定义控制器</param>
        /// <returns></returns>
        private FieldDefine GetRefField(int referField, IDataDefinitionsRuntimeController dataCtrl)
        {
            // Follows ReferField links until it reaches a field with no further reference. For
            // example, A→B→C, where C.ReferField is 0, returns C. It returns null as soon as a
            // link cannot be resolved.
            FieldDefine field = dataCtrl.QueryFieldDefine(referField);
            if (field != null)
            {
                if (field.ReferField > 0)
                {
                    return this.GetRefField(field.ReferField, dataCtrl);
                }
                return field;
            }
            return null;
        }

        /// <summary>
        /// 根据表单ID获取重复数据
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="fieldCodes">指标列表</param>
        /// <returns></returns>
        public List<Dictionary<string, string>> CheckRepeatByForm(int formId, List<string> fieldCodes)
        {
            // Clears the state of any earlier call, because one helper can be used for several
            // forms or field lists.
            this._fieldDefines.Clear();
            this._dwTitleCache.Clear();
            var rtViewCtrl = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var dataCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IRunTimeViewCtlWithAuthority rtViewAuth = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(this._context);
            // Throws unless the form is visible to the user and maps to exactly one non-fixed
            // region with one storage table.
            this._tableDefine = GetTableDefineByForm(formId, rtViewCtrl, rtViewAuth);

            //所有检查的列字段
            HashSet<string> all = new HashSet<string>();
            // Removes duplicate codes. The HashSet order then fixes the column order of the query.
            foreach (String s in fieldCodes)
            {
                if (!all.Add(s))
                {
                    all.Add(s);
                }
            }
            //字段列表定义
            var lstFieldDefines = this.GetFieldDefines(all, dataCtrl);
            var dicArguments = new Dictionary<string, IDaParameter>();
            //获取临时表的查询语句
            var tmpTableSql = this.GetTmpTableSql();
            var sql = this.GetGroupSql(this._context.Dao, lstFieldDefines, tmpTableSql, rtViewCtrl, dataCtrl, dicArguments);
            // BuildMasterKeys runs for the outer query and for the subquery. BuildMasterArgument
            // shares one parameter per dimension name, so both use the single period parameter P0.
            if (dicArguments.Count > 1 || dicArguments.Count <= 0)
            {
                //因为这里只有一个时期参数，所以总共该只有一个参数，否则表示参数获取错误
                throw new Exception("获取SQL参数失败");
            }
            IDao dao = this._context.Dao;
            using (IDaCommand cmd = dao.CreateCommand(sql, dicArguments.Values.ToArray<IDaParameter>()))
            {
                // Column j of the result matches lstFieldDefines[j], and the business-key columns
                // follow in BizKeyFieldsID order. Both orders repeat the select list built in
                // GetGroupSql.
                DataTable data = dao.ExecuteDataSet(cmd).Tables[0];
                int rowCount = data.Rows.Count;
                List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
                for (int i = 0; i < rowCount; i++)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    DataRow rowData = data.Rows[i];
                    for (int j = 0; j < lstFieldDefines.Count; j++)
                    {
                        var code = lstFieldDefines[j].Code;
                        // Database nulls arrive as DBNull, whose ToString gives an empty string,
                        // so null cells become "".
                        var value = rowData[j] != null ? rowData[j].ToString() : string.Empty;
                        if (!dic.ContainsKey(code))
                        {
                            dic.Add(code, value);
                        }
                    }
                    //增加业务键值
                    var colIndex = lstFieldDefines.Count;
                    foreach (var key in this._tableDefine.BizKeyFieldsID)
                    {
                        var fDef = dataCtrl.QueryFieldDefine(key);
                        var value = rowData[colIndex] != null ? rowData[colIndex].ToString() : string.Empty;
                        // A business key whose code equals a checked field keeps the checked
                        // field's value, because the first entry per code wins.
                        if (!dic.ContainsKey(fDef.Code))
                        {
                            dic.Add(fDef.Code, value);
                        }
                        colIndex++;
                    }
                    result.Add(dic);
                }
                return result;
            }
        }

        /// <summary>
        /// 获取用户的重复数据临时表的SQL
        /// </summary>
        /// <returns></returns>
        private string GetTmpTableSql()
        {
            //查询用户权限内有效的单位代码
            IList<string> dwList = this.GetDWList();
            // With no visible entities the entity filter would match nothing, so the method throws
            // instead of running the query.
            if (dwList.Count <= 0)
            {
                throw new Exception("当前用户有权限的单位中没有任何上报或者确认的单位");
            }
            // Returns a select over the temporary table, not its name. The text is spliced into an
            // IN (...) filter.
            string tmpTableName = this.PrepareTempTableData(this._context.Dao, dwList);
            return tmpTableName;
        }

        /// <summary>
        /// 查询用户有权限的单位列表
        /// </summary>
        private IList<string> GetDWList()
        {
            // Loads the leaf entities of the task's entity dimension for the period, filtered by
            // the user's authority. Their codes are returned and their titles cached for display.
            IDataAssist dataAssist = DefaultDataAccessProvider.NewDataAssist(this._context);
            IEntityViewRuntimeController viewCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            bool hasVersion = false;
            this._dwTitleCache.Clear();
            var foundDwEntity = this.GetDWEntityView(dataAssist, viewCtrl, ref hasVersion);

            IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(this._context);
            eq.EntityView = foundDwEntity;
            eq.DefaultTaskId = this._taskId;
            eq.DataAreaCode = this._dataArea;
            eq.MasterKeys = new NameValueSet();
            eq.MasterKeys["时期"] = this._period;
            // Only leaf nodes of the entity tree are requested. BuildFullTree runs before
            // GetAllRows reads them.
            eq.LoadMode = EntityLoadMode.TreeLeaf;
            eq.FilterRowByAuthority = true;
            IList<string> lstDW = new List<string>();
            //读取单位树和缓存单位标题
            using (IEntityTable et = eq.ExecuteReader(this._context))
            {
                et.BuildFullTree();
                var lstRows = et.GetAllRows();
                foreach (var d in lstRows)
                {
                    string key = d.EntityKeyData;
                    lstDW.Add(key);
                    if (!this._dwTitleCache.ContainsKey(key))
                    {
                        this._dwTitleCache.Add(key, d.Title);
                    }
                }
            }
            return lstDW;
        }

        /// <summary>
        /// 创建临时表并插入单位代码，返回临时表查询语句
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="dwList"></param>
        /// <returns></returns>
        protected string PrepareTempTableData(IDao dao, IList<string> dwList)
        {
            // Creates a session temporary table with one code column as primary key, registers it
            // to be dropped when the transaction completes, and bulk-inserts the entity codes. The
            // codes must be distinct because of the primary key.
            StringBuilder builder = new StringBuilder(256);
            IDdlOps ddlOps = dao.ForDdlOps();
            // The table name (held in tmpColumn) gets a TMP_ prefix and a newly generated order
            // string, so each call uses a different table.
            string tmpColumn = String.Format("TMP_{0}", OrderGenerator.NewStringOrder());
            TempTableDropper dropper = new TempTableDropper(1);
            try
            {
                builder.Length = 0;
                // Oracle gets a global temporary table whose rows are deleted on commit. MySQL
                // uses the memory engine. Other databases get a plain temporary table.
                if (dao.DatabaseType == DatabaseType.Oracle)
                {
                    builder.Append("Create Global Temporary Table ");
                }
                else
                {
                    builder.Append("Create Temporary Table ");
                }
                builder.Append(tmpColumn);
                builder.Append(" (code ");
                if (dao.DatabaseType == DatabaseType.Oracle)
                {
                    builder.Append("VARCHAR2(40)");
                }
                else
                {
                    builder.Append("VARCHAR(40)");
                }
                builder.Append(" Primary Key)");
                if (dao.DatabaseType == DatabaseType.Oracle)
                {
                    builder.Append(" On Commit Delete Rows");
                }
                else if (dao.DatabaseType == DatabaseType.MySql)
                {
                    builder.Append("  Engine = Memory");
                }
                ddlOps.DoCreate(builder.ToString());
                dropper.AddTempTable(tmpColumn);
            }
            finally
            {
                // The drop is registered only if the create succeeded. If DoCreate throws, nothing
                // is scheduled.
                if (dropper.TempTableCount > 0)
                {
                    dropper.DropTempTablesOnTransactionCompleted(dao);
                }
            }
            builder.Length = 0;
            builder.Append("INSERT INTO ").Append(tmpColumn).Append("(code) VALUES (:p1)");
            // The statement is written with Oracle's ':' parameter marker and switched to the
            // provider's token for other databases.
            if (dao.DatabaseType != DatabaseType.Oracle)
            {
                builder.Replace(":", dao.DatabaseParameterToken);
            }
            // All codes are bound as one bulk parameter, so the insert runs once per code in a
            // single call.
            BulkValuesParameter p = new BulkValuesParameter("p1", DbType.String, dwList.ToArray());
            IBulkOps bulkOps = dao.ForBulkOps();
            bulkOps.ExecuteNonQuery(builder.ToString(), new BulkValuesParameter[] { p });
            string tempTableSql = String.Format(" select code from {0} ", tmpColumn);
            return tempTableSql;
        }

        /// <summary>
        /// 查询单位指标对应的实体视图ID
        /// </summary>
        /// <param name="dataAssist">数据助手</param>
        /// <param name="entityCtrl">实体定义数据控制器</param>
        /// <returns></returns>
        private EntityViewDefine GetDWEntityView(IDataAssist dataAssist, IEntityViewRuntimeController entityCtrl, ref bool hasVersion)
        {
            // Scans the task's master entities, ignoring period entities and those without a
            // table. A version dimension only sets hasVersion; any other dimension becomes the
            // entity view, and the last one found wins.
            EntityViewDefine foundDwEntity = null;
            foreach (int entityId in this._taskDefine.MasterEntitiesID)
            {
                var ed = entityCtrl.QueryEntityView(entityId);
                if (ed.TableID > 0 && !dataAssist.IsPeriodEntity(ed.TableID))
                {
                    var dimension = dataAssist.GetMasterDimensionName(entityId);
                    if (dimension.Equals("版本"))
                    {
                        hasVersion = true;
                    }
                    else
                    {
                        foundDwEntity = ed;
                    }
                }
            }
            return foundDwEntity;
        }

        /// <summary>
        /// 根据字段列表获取有重复数据的单位的SQL语句
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fieldDefines"></param>
        /// <param name="tmpTableSql"></param>
        /// <returns></returns>
        private string GetGroupSql(IDao dao, IList<FieldDefine> fieldDefines, string tmpTableSql, IRunTimeViewController viewCtrl, IDataDefinitionsRuntimeController dataCtrl, Dictionary<string, IDaParameter> daParameters)
        {
            // Produces: select tss.checked..., tss.keys... from table tss inner join (duplicate
            // groups) tt on the checked fields, where period, entity and version match, ordered by
            // the checked fields then the entity code.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select ");
            bool hasField = false;
            StringBuilder sbFields = new StringBuilder();
            foreach (var fieldDefine in fieldDefines)
            {
                if (hasField)
                {
                    sbFields.Append(", ");
                }
                sbFields.AppendFormat("{0}.{1}", Const_TableAlias, fieldDefine.Code);
                hasField = true;
            }
            sbSql.Append(sbFields);
            foreach (var key in this._tableDefine.BizKeyFieldsID)
            {
                var fDef = dataCtrl.QueryFieldDefine(key);
                if (fDef == null)
                {
                    // Every business key must resolve, because its column is selected and read
                    // back by position.
                    throw new NullReferenceException("存储表的主键指标为空");
                }
                if (hasField)
                {
                    sbSql.Append(", ");
                }
                sbSql.AppendFormat("{0}.{1}", Const_TableAlias, fDef.Code);
                hasField = true;
            }
            sbSql.Append(" from ");
            var tableName = this.GetRealTableName(this._tableDefine, this._dataArea);
            sbSql.AppendFormat("{0} {1}", tableName, Const_TableAlias);
            //内部join查询
            sbSql.Append(" inner join ( ");
            BuildSubGroupQuery(dao, tmpTableSql, daParameters, sbSql, fieldDefines, this._tableDefine);
            sbSql.Append(" ) ");
            sbSql.AppendFormat("{0}", Const_SubTableAlias);
            sbSql.Append(" on ");
            hasField = false;
            foreach (var field in fieldDefines)
            {
                if (hasField)
                {
                    sbSql.Append(" and ");
                }
                // Trims the table side to match the trimmed subquery values. Coalescing both sides
                // to the field code turns nulls into equal strings; for field AMT, null = null
                // becomes 'AMT' = 'AMT'.
                sbSql.AppendFormat("Coalesce(trim({0}.{1}), '{1}')=Coalesce({2}.{1}, '{1}')", Const_TableAlias, field.Code, Const_SubTableAlias);
                hasField = true;
            }
            sbSql.Append(" where ");
            this.BuildMasterKeys(dao, tmpTableSql, daParameters, sbSql, Const_TableAlias);
            sbSql.Append(" order by ");
            sbSql.Append(sbFields);
            // Sorting by the checked fields makes equal combinations adjacent, which the grouping
            // in both callers relies on. The entity code orders rows within a group.
            sbSql.AppendFormat(", {0}.{1}", Const_TableAlias, this._dwField.Code);
            // _fieldDefines is filled here, after the SQL is built, so it is available only once
            // CheckRepeatByForm has reached this point.
            this._fieldDefines.AddRange(fieldDefines);
            return sbSql.ToString();
        }

        /// <summary>
        /// 构建主键过滤器
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tmpTableSql"></param>
        /// <param name="daParameters"></param>
        /// <param name="sqlBuilder"></param>
        private void BuildMasterKeys(IDao dao, string tmpTableSql, Dictionary<string, IDaParameter> daParameters, StringBuilder sqlBuilder, string constTableAlias)
        {
            // Appends the where conditions: period equals the shared parameter, entity code in the
            // temporary table, and version equals the configured id when the task has versions. It
            // also records _dwField and _versionField.
            IDataAssist dataAssist = DefaultDataAccessProvider.NewDataAssist(this._context);
            var dataCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //第一步填充时期参数
            var fieldDefine = dataCtrl.QueryFieldDefine(this._tableDefine.PeriodFieldID);
            var dimension = dataAssist.GetFieldDimensionName(fieldDefine);
            IDaParameter argumentPeriod = this.BuildMasterArgument(dao, dimension, fieldDefine, daParameters);
            sqlBuilder.Append(constTableAlias);
            sqlBuilder.Append(".");
            sqlBuilder.Append(fieldDefine.FieldName);
            sqlBuilder.Append('=');
            sqlBuilder.Append(dao.DatabaseParameterToken);
            sqlBuilder.Append(argumentPeriod.ParameterName);
            var viewCtrl = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            bool hasVersion = false;
            var viewDefine = this.GetDWEntityView(dataAssist, viewCtrl, ref hasVersion);
            // The entity dimension name is compared with each business key's dimension ignoring
            // case. The key that matches becomes the entity field.
            var dwDimension = dataAssist.GetMasterDimensionName(viewDefine.ID);
            FieldDefine foundedDimension = null;
            FieldDefine foundedVersion = null;
            foreach (var keyId in this._tableDefine.BizKeyFieldsID)
            {
                var keyDefine = dataCtrl.QueryFieldDefine(keyId);
                var keyDimension = dataAssist.GetFieldDimensionName(keyDefine);
                if (keyDimension.Equals(dwDimension, StringComparison.OrdinalIgnoreCase))
                {
                    foundedDimension = keyDefine;
                }
                if (hasVersion && keyDimension.Equals("版本"))
                {
                    foundedVersion = keyDefine;
                }
            }

            // Without a business key for the entity dimension, the entity filter and the grouping
            // by entity cannot be built, so the method throws.
            if (foundedDimension == null)
            {
                throw new Exception("获取单位主代码指标失败");
            }
            this._dwField = foundedDimension;
            sqlBuilder.Append(" and ");
            sqlBuilder.Append(constTableAlias);
            sqlBuilder.Append(".");
            sqlBuilder.Append(foundedDimension.FieldName);
            sqlBuilder.Append(" in (");
            sqlBuilder.Append(tmpTableSql);
            sqlBuilder.Append(")");
            if (hasVersion && foundedVersion != null)
            {
                sqlBuilder.Append(" and ");
                sqlBuilder.Append(constTableAlias);
                sqlBuilder.Append(".");
                sqlBuilder.Append(foundedVersion.FieldName);
                sqlBuilder.Append("=");
                // The version id is written into the SQL as a literal integer rather than as a
                // parameter.
                sqlBuilder.Append(this._defaultVersionId);
                this._versionField = foundedVersion;
            }
        }

        /// <summary>
        /// 构建主键参数
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="dimension"></param>
        /// <param name="fieldDefine"></param>
        /// <param name="daParameters"></param>
        /// <returns></returns>
        private IDaParameter BuildMasterArgument(IDao dao, string dimension, FieldDefine fieldDefine, Dictionary<string, IDaParameter> daParameters)
        {
            // Returns one parameter per dimension name, named P0, P1 and so on in order of
            // creation, always holding _period as its value. A repeated dimension reuses the
            // existing parameter, which keeps the count at one.
            IDaParameter argument;
            if (!daParameters.TryGetValue(dimension, out argument))
            {
                string parameterName = "P" + daParameters.Count;
                argument = dao.CreateParameter(parameterName, ROLConvert.ToDbType(fieldDefine.Type), this._period);
                daParameters.Add(dimension, argument);
            }
            return argument;
        }

        #region 构造查询表单SQL


        /// <summary>
        /// 构造分组别查询获取有重复数据的单位的子查询SQL
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tmpTableSql"></param>
        /// <param name="argumentItems"></param>
        /// <param name="sqlBuilder"></param>
        /// <param name="fieldDefines"></param>
        /// <param name="tableDefine"></param>
        private void BuildSubGroupQuery(IDao dao, string tmpTableSql, Dictionary<string, IDaParameter> argumentItems, StringBuilder sqlBuilder, IList<FieldDefine> fieldDefines, TableDefine tableDefine)
        {
            // Produces: select gg.checked... from (select trim(ff.f) as f... from table ff where
            // filters) gg group by gg.checked... having count(*)>1. Values that differ only in
            // surrounding spaces therefore group together.
            sqlBuilder.Append(" select ");
            bool hasField = false;
            StringBuilder sbFields = new StringBuilder();
            foreach (var fieldDefine in fieldDefines)
            {
                if (hasField)
                {
                    sbFields.Append(", ");
                }
                sbFields.AppendFormat("{0}.{1}", Const_ParentGroupTableAlias, fieldDefine.Code);
                hasField = true;
            }
            sqlBuilder.Append(sbFields);
            sqlBuilder.Append(" from ");
            sqlBuilder.Append("(");
            sqlBuilder.Append("select ");
            hasField = false;
            var tableName = this.GetRealTableName(tableDefine, this._dataArea);
            StringBuilder sbFieldSelect = new StringBuilder();
            foreach (var fieldDefine in fieldDefines)
            {
                if (hasField)
                {
                    sbFieldSelect.Append(", ");
                }
                sbFieldSelect.AppendFormat("trim({0}.{1}) as {1}", Const_ChildGroupTableAlias, fieldDefine.Code);
                hasField = true;
            }
            sqlBuilder.Append(sbFieldSelect);
            sqlBuilder.Append(" from ");
            sqlBuilder.AppendFormat("{0} {1}", tableName, Const_ChildGroupTableAlias);
            sqlBuilder.Append(" where ");
            this.BuildMasterKeys(dao, tmpTableSql, argumentItems, sqlBuilder, Const_ChildGroupTableAlias);
            sqlBuilder.AppendFormat(") {0}", Const_ParentGroupTableAlias);
            sqlBuilder.Append(" group by ");
            sqlBuilder.Append(sbFields);
            sqlBuilder.Append(" having count(*)>1 ");
        }

        /// <summary>
        /// 获取表的全称
        /// </summary>
        /// <param name="tableDefine"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        private string GetRealTableName(TableDefine tableDefine, string dataArea)
        {
            // Uses the area-specific table name when a data area is given and the table uses data
            // areas. If the area manager returns nothing, it keeps the base name.
            string tableName = tableDefine.TableName;
            if (!string.IsNullOrEmpty(dataArea) && tableDefine.UseDataAreas)
            {
                IAreaManager areaManager = AreaManagerFactory.NewInstance();
                string areaTableName = areaManager.GetFullName(dataArea.ToUpper(), tableName);
                if (!string.IsNullOrEmpty(areaTableName))
                {
                    tableName = areaTableName;
                }
            }
            return tableName;
        }

        /// <summary>
        /// 获取转换后的表字段列表
        /// </summary>
        /// <param name="fieldCodes"></param>
        /// <param name="dataCtrl"></param>
        /// <returns></returns>
        private IList<FieldDefine> GetFieldDefines(HashSet<string> fieldCodes, IDataDefinitionsRuntimeController dataCtrl)
        {
            // Resolves each code within the storage table. Unknown codes and image or binary
            // fields make it throw. The list follows the HashSet order, which becomes the column
            // order of the query.
            IList<FieldDefine> lstFieldDefines = new List<FieldDefine>();
            foreach (string fieldCode in fieldCodes)
            {
                FieldDefine fieldDefine = dataCtrl.QueryFieldByCodeInTable(fieldCode, this._tableDefine.ID);
                if (fieldDefine != null)
                {
                    if (fieldDefine.Type == FieldType.Image || fieldDefine.Type == FieldType.Binary)
                    {
                        throw new ArgumentException(string.Format("检查的指标列表中包含{0}指标【{1}】，该类型指标不支持重复检查。", fieldDefine.Type == FieldType.Binary ? "二进制" : "图片", fieldCode));
                    }
                    lstFieldDefines.Add(fieldDefine);
                }
                else
                {
                    throw new ArgumentException(string.Format("检查的指标列表中包含不存在的指标【{0}】", fieldCode));
                }
            }
            if (fieldCodes.Count > lstFieldDefines.Count)
            {
                throw new ArgumentException("检查的指标列表中包含错误的指标代码");
            }
            return lstFieldDefines;
        }

        /// <summary>
        /// 根据表单ID查询映射的存储表
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns></returns>
        private static TableDefine GetTableDefineByForm(int formId, IRunTimeViewController viewCtrl, IRunTimeViewCtlWithAuthority viewCtrlWithAuth)
        {
            // The form is looked up through the authority controller, so a form the user cannot
            // access comes back null and raises an authority exception.
            FormDefine form = viewCtrlWithAuth.QueryFormById(formId);
            if (form == null)
            {
                throw new AuthorityException("用户对表单【" + formId + "】无操作权限");
            }
            IList<DataRegionDefine> regions = viewCtrl.GetAllRegionsInForm(formId);
            DataRegionDefine selectRegion = null;
            int cnt = 0;
            // Counts the regions that are not fixed cells. Exactly one is required: none means a
            // fixed form, more than one is not supported.
            foreach (DataRegionDefine region in regions)
            {
                if (region.RegionKind != DataRegionKind.Fixed_Cell)
                {
                    selectRegion = region;
                    cnt++;
                }
            }
            if (cnt == 0 || selectRegion == null)
            {
                throw new Exception("表单【" + formId + "】为固定表，不需要进行重复数据检查");
            }
            else if (cnt > 1)
            {
                throw new NotSupportedException("多区域的暂时不支持重复数据检查");
            }
            IList<TableDefine> tableDefines = viewCtrl.GetAllTableDefineInRegion(selectRegion.ID);
            // A region mapped to more than one storage table is not supported. The single table is
            // then taken from position 0.
            if (tableDefines.Count > 1)
            {
                throw new NotSupportedException("单一区域对应多个存储表的暂时不支持重复数据检查");
            }
            TableDefine tableDefine = tableDefines[0];
            return tableDefine;
        }

        #endregion
    }
}
