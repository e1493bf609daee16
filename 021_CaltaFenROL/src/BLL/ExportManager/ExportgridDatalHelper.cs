/*
 * Adds print labels to a GridData before export, such as titles, the unit caption, the period and
 * the money unit. AddPrintLabel picks the labels from one of three sources: those already on the
 * grid, else those decoded from the current print template group, else four built-in defaults.
 * With a nonzero form id, it then replaces each "{...}" placeholder with a form property, the unit
 * caption or a formula result taken from one data query. CreatePrintLabel then inserts rows above
 * and below the table, sized by how many labels sit at each of twelve positions, draws borders,
 * and writes each label into a cell whose row and column follow from its position. Two static
 * properties hold state shared by every call.
 */
using System;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.miletra.grid;
using com.miletra.expression;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.SystemOption.Entity;
using CaltaFen.ROL.SystemOption.Interface;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.StaticNames;

/*
 * 表格打印中数据类不和其他数据类通用，故另建文件
 * */
namespace CaltaFen.ROL.BLL.ExportManager
{
    /// <summary>
    /// 报表导出工具类(该类注意代码优化)
    /// </summary>
    class ExportgridDatalHelper
    {
        /// <summary>
        /// Its MeasureConvertInfo is used for {#RPTMONEYUNIT} only when the current user has no
        /// conversion profile and the form's measure unit is allowable; when this property is null,
        /// that choice is skipped.
        /// </summary>
        private static ExportCondition ExpCondition { get; set; }
        /// <summary>
        /// Static, so one value is shared by every call; the only assignment in this class is the
        /// formula-error text built in AnalyzelabelItemExpression.
        /// </summary>
        private static string ExpExceptionMessage { get; set; }

        /// <summary>
        /// 导出添加打印标签公用方法
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="exportParameter"></param>
        /// <param name="formid"></param>
        internal static void AddPrintLabel(GridData gridData, CaltaFen.ROL.BLL.ExportManager.DataType.ExportParameter exportParameter, int formid)
        {
            #region 查询导出打印标签

            // Labels already on the grid take priority; the template group and the defaults are
            // looked up only when the grid has none.
            LabelItems labelItems = gridData.Labels;
            int labelItemsSize = labelItems.size();
            // Starts empty; SetDefaultGridDataPrintLabel fills this same collection when neither
            // the grid nor a template supplies labels.
            LabelItems newLabelItems = new LabelItems();
            //判断模板是否有打印标签
            if (labelItemsSize > 0)
            {
                //有则使用模板打印标签
                newLabelItems = labelItems;
            }
            else
            {
                //获取模板打印标签
                IPrintTempletRunTimeController runtimeController = PrintTempletManagerFactory.NewInstance().GetRuntimeController();
                // The first group flagged CurGroup wins and later flagged groups are ignored; with
                // no flagged group, or one without PrintData, the default labels are used instead.
                List<PrintTempletGroup> printTempletGroupAll = runtimeController.GetAllPrintTempletGroup();
                PrintTempletGroup curPrintTempletGroup = null;
                foreach (PrintTempletGroup printTempletGroup in printTempletGroupAll)
                {
                    if (printTempletGroup.CurGroup)
                    {
                        curPrintTempletGroup = printTempletGroup;
                        break;
                    }
                }
                if (curPrintTempletGroup != null)
                {
                    if (curPrintTempletGroup.PrintData != null)
                    {
                        // PrintData holds the saved label set as base64 text; its decoded Labels
                        // replace the empty collection.
                        PrintLablesData printLablesData = PrintLablesData.base64ToPrintData(curPrintTempletGroup.PrintData);
                        newLabelItems = printLablesData.Labels;
                    }
                    else
                    {
                        newLabelItems = SetDefaultGridDataPrintLabel(newLabelItems);
                    }
                }
                else
                {
                    newLabelItems = SetDefaultGridDataPrintLabel(newLabelItems);
                }
            }

            #endregion

            #region 打印标签数据解析转换

            // With formid 0 no placeholder is resolved, so the labels, defaults included, are
            // written to the grid with their "{...}" text unchanged.
            if (formid != 0)
            {
                AnalyzelabelItemExpression(newLabelItems, exportParameter, formid);
            }

            #endregion

            #region 制作打印标签

            // Runs for every label source; an empty label list inserts no rows and writes no cell.
            CreatePrintLabel(gridData, newLabelItems);

            #endregion
        }

        /// <summary>
        /// 标签公式解析、取值方法
        /// </summary>
        /// <param name="labelItems">打印标签对象</param>
        /// <param name="exportParameter">导出参数</param>
        /// <param name="formid">表单id</param>
        /// <returns></returns>
        private static string AnalyzelabelItemExpression(LabelItems labelItems, CaltaFen.ROL.BLL.ExportManager.DataType.ExportParameter exportParameter, int formid)
        {
            // Resolves placeholders in two passes. The first pass walks each label's text and at
            // once fills in those that need no data query: form properties marked with '#', and
            // the unit caption [sys_unittitle]. Every other placeholder that passes the syntax
            // check becomes an expression column of a single data query keyed on the export's
            // entity and period. The second pass runs that query once and writes the row 0 values
            // back into the labels. An empty label list skips both passes and returns the static
            // message as it stands.
            int labelItemsSize = labelItems.size();
            if (labelItemsSize > 0)
            {
                string analyzePrintLabelExcMessage = string.Empty;
                // The checker and the query are bound to the export's task, form and data area;
                // the master keys select one entity and one period, so each formula yields a
                // single value in row 0.
                IFormulaSyntaxChecker formulaSyntaxChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(
                    exportParameter.Context, exportParameter.TaskId, formid);
                IDataQuery datasetQuery = DefaultDataAccessProvider.NewDataQuery(exportParameter.Context);
                datasetQuery.DataAreaCode = exportParameter.DataArea;
                datasetQuery.DefaultTaskId = exportParameter.TaskId;
                datasetQuery.MasterKeys = BuildNameValueSetEntity(exportParameter.Context, exportParameter.TaskId, exportParameter.EntityKey, exportParameter.Period);
                // These map an expression column index to the label it came from and to its
                // formula text, so the second pass knows where to put each result.
                Dictionary<int, int> expressionItemsDictionary = new Dictionary<int, int>();
                Dictionary<int, string> expressionTextDictionary = new Dictionary<int, string>();
                for (int labelItemsIndex = 0; labelItemsIndex < labelItemsSize; labelItemsIndex++)
                {
                    LabelItem labelItem = labelItems.get_Renamed(labelItemsIndex);
                    string expression = labelItem.Expression; //打印标签值
                    // Each "{...}" pair in the label is treated as one placeholder. Start and end
                    // positions are taken from the label's current text, and beginStr and endStr
                    // are cut from that same text.
                    int startIndex = expression.IndexOf('{');
                    do
                    {
                        if (startIndex >= 0)
                        {
                            int endIndex = expression.IndexOf('}', startIndex);
                            // An unmatched '{' ends the scan of this label and leaves the rest of
                            // its text as it is.
                            if (endIndex < 0) break;
                            string beginStr = expression.Substring(0, startIndex);
                            string endStr = expression.Substring(endIndex + 1);
                            string analyzeExpression = expression.Substring(startIndex + 1, endIndex - startIndex - 1);
                            // An empty "{}" or a text starting with '#' goes to the form branch
                            // below; anything else is either the unit caption or a formula.
                            if (analyzeExpression.Length > 0 && analyzeExpression[0] != '#')
                            {
                                //判断是否为系统单位名称：[sys_unittitle]
                                if (analyzeExpression == "[sys_unittitle]")
                                {
                                    //展示机构表的title
                                    string entityFieldKey = DataInputCommon.GetEntityFieldKey(exportParameter.Context, exportParameter.TaskId, false);
                                    // The entity key is read back from the master keys built from
                                    // exportParameter.EntityKey, under the task's entity field
                                    // key.
                                    string entityKey = datasetQuery.MasterKeys[entityFieldKey].ToString();
                                    // All rows of the task's first non-period master entity view
                                    // are loaded, without authority filtering and across all
                                    // versions, and then searched for this one key; the query runs
                                    // again for each [sys_unittitle] placeholder.
                                    IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(exportParameter.Context);
                                    EntityViewDefine entityViewDefine = GetDefaultEntityViewDefine(exportParameter.TaskId, exportParameter.Context);
                                    entityQuery.MasterKeys = new NameValueSet();
                                    entityQuery.LoadMode = EntityLoadMode.Many; //不是单行绑定方法
                                    entityQuery.FilterRowByAuthority = false;
                                    entityQuery.EntityView = entityViewDefine;
                                    entityQuery.DataAreaCode = exportParameter.DataArea;
                                    entityQuery.DefaultTaskId = exportParameter.TaskId;
                                    entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                                    using (IEntityTable entityDataTable = entityQuery.ExecuteReader(exportParameter.Context))
                                    {
                                        //读取连贯指标的值 对于实体指标，如果当前单位就是连贯指标中记录的单位，则显示机构表的Title
                                        IDataRow dataRow = entityDataTable.FindByEntityKey(entityKey);
                                        if (dataRow != null)
                                        {
                                            labelItem.Expression = beginStr + dataRow.RowCaption + endStr;
                                        }
                                        else
                                        {
                                            //避免出现遍历时找不到系统单位名称的情况
                                            labelItem.Expression = beginStr + endStr;
                                        }
                                    }
                                }
                                else
                                {
                                    string syntaxErrorMessage;
                                    // A formula that fails the check is not added to the query;
                                    // its placeholder stays in the label text, and the text is
                                    // collected for the error message and the log.
                                    bool isOk1 = formulaSyntaxChecker.CheckEvaluateSyntax(analyzeExpression, out syntaxErrorMessage);
                                    if (isOk1)
                                    {
                                        // Each passing formula gets its own column, even when the
                                        // same text appears twice; both columns then map to the
                                        // same label index and formula text.
                                        int expIndex = datasetQuery.AddExpressionColumn(analyzeExpression);
                                        expressionItemsDictionary[expIndex] = labelItemsIndex;
                                        expressionTextDictionary[expIndex] = analyzeExpression;
                                    }
                                    else
                                    {
                                        //记录出现表达式解析错误的打印标签
                                        analyzePrintLabelExcMessage += "{" + analyzeExpression + "}";
                                    }
                                }
                            }
                            else
                            {
                                //表单取值方法 1.报表主标题 2.报表副标题 3.编制单位 4.表单表样编号 5.表时期 6.金额单位
                                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                                // The form definition is queried for every '#' or empty
                                // placeholder, including those the switch below leaves unchanged.
                                FormDefine formdefine = runTimeViewController.QueryFormById(formid);
                                switch (analyzeExpression)
                                {
                                    //报表主标题
                                    case "#RPTMAINTITLE":
                                        {
                                            labelItem.Expression = beginStr + ((BaseDefine)formdefine).Title + endStr;
                                            break;
                                        }
                                    //报表副标题
                                    case "#RPTSUBTITLE":
                                        {
                                            labelItem.Expression = beginStr + formdefine.SubTitle + endStr;
                                            break;
                                        }
                                    //表单表样编号
                                    case "#REPORTNUM":
                                        {
                                            labelItem.Expression = beginStr + formdefine.SerialNumber + endStr;
                                            break;
                                        }
                                    //金额单位
                                    case "#RPTMONEYUNIT":
                                        {
                                            //变量初始化 查询当前用户单位转换 
                                            MeasureConvertProfileDefine convertProfileDefineByUser = MeasureConvertProfileManager.QueryProfile(
                                                CaltaFen.Nep.Context.GetRolContext(exportParameter.Context).UserID);
                                            // The money unit is resolved in this order: the title
                                            // from the current user's conversion profile; then
                                            // ExpCondition's conversion title, if the form has an
                                            // allowable measure unit; otherwise the form's measure
                                            // unit, where a null value adds nothing to the text.
                                            MeasureConvertProfileDefine curConvertInfo = ExpCondition == null ? null : ExpCondition.MeasureConvertInfo;
                                            if (convertProfileDefineByUser != null)
                                            {
                                                labelItem.Expression = beginStr + convertProfileDefineByUser.UnitTitle + endStr;
                                            }
                                            else if (curConvertInfo != null && formdefine.MeasureUnit != null
                                                && AmountUnitManager.IsAllowableMeasureUnit(formdefine.MeasureUnit))
                                            {
                                                //当前查看的单位转换信息
                                                labelItem.Expression = beginStr + curConvertInfo.UnitTitle + endStr;
                                            }
                                            else
                                            {
                                                labelItem.Expression = beginStr + formdefine.MeasureUnit + endStr;
                                            }
                                            break;
                                        }
                                    // Any other '#' name, such as {#PageNumber}, and an empty {}
                                    // leave the label unchanged; page-number labels are dropped
                                    // later in InsertGridDataPrintLabelRow.
                                    default:
                                        break;
                                }
                            }
                            // Searching resumes just past the current placeholder, or the text that
                            // replaced it, in the label's current text. For example, "A{x}B{y}"
                            // with {x} kept finds '{' at 1 and then at 5.
                            int nextIndex = endIndex + 1 + labelItem.Expression.Length - expression.Length;
                            // When the text changes length, the difference moves the resume point:
                            // "{#REPORTNUM}-{y}" with serial "T1" has endIndex 11 and length 16
                            // and becomes "T1-{y}" of length 6, so nextIndex is 11 + 1 + 6 - 16 =
                            // 2 and the next '{' is found at 3.
                            expression = labelItem.Expression;
                            startIndex = expression.IndexOf('{', nextIndex);
                        }
                        else
                        {
                            break;
                        }
                    } while (startIndex >= 0);
                }
                // The query runs once for all labels, after the scan; if it returns no rows, the
                // formula placeholders stay in the label text.
                using (IReadonlyTable resultDataTable = datasetQuery.ExecuteReader(exportParameter.Context))
                {
                    if (resultDataTable.Count > 0)
                    {
                        //拿到Expression对应的数据集中的结果
                        IDataRow liteDataRow = resultDataTable[0];
                        // Each formula column writes its value into the current text of the label
                        // it came from, replacing the first remaining placeholder holding its own
                        // formula.
                        foreach (int expression in expressionItemsDictionary.Keys)
                        {
                            // The label is found by the index recorded in the first pass; its
                            // current text already holds that pass's '#' and unit replacements.
                            int index = expressionItemsDictionary[expression];
                            LabelItem oldLabelItem = labelItems.get_Renamed(index);
                            string oldExpression = oldLabelItem.Expression;
                            string oldPlaceholder = "{" + expressionTextDictionary[expression] + "}";
                            int oldStartIndex = oldExpression.IndexOf(oldPlaceholder, StringComparison.Ordinal);
                            // If the placeholder is no longer present, the label text is written
                            // back unchanged.
                            if (oldStartIndex >= 0)
                            {
                                // The first '}' after oldStartIndex closes this placeholder,
                                // because the scan cut each formula at the first '}', so the
                                // formula text holds none.
                                int oldEndIndex = oldExpression.IndexOf('}', oldStartIndex);
                                string oldBeginStr = oldExpression.Substring(0, oldStartIndex);
                                string oldEndStr = oldExpression.Substring(oldEndIndex + 1);
                                // For example, "Total {F}" with a column value of "120" becomes
                                // "Total 120".
                                oldExpression = oldBeginStr + liteDataRow.GetAsString(expression) + oldEndStr;
                            }
                            oldLabelItem.Expression = oldExpression;
                        }                      
                    }
                    #region 公式表达式错误处理
                    // Formula errors do not stop the export: the text is stored in
                    // ExpExceptionMessage, and a log entry naming the user and the failing
                    // placeholders is written outside the current transaction.
                    if (!string.IsNullOrEmpty(analyzePrintLabelExcMessage))
                    {
                        //翻译原始的错误信息
                        ExpExceptionMessage = "导出表单的打印标签中包含的公式书写错误！\n“{}”为公式标识。如果该标签不是公式表达式，请在打印模板参数中将“{}”去掉！\n出错的标签：" + analyzePrintLabelExcMessage;
                        //记录日志
                        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Exception, "打印标签公式解析", "用户(" + CaltaFen.Nep.Context.GetRolContext(exportParameter.Context).UserName +
                            ")打印标签公式解析出现异常，异常公式标签：" + analyzePrintLabelExcMessage, CaltaFen.Nep.Context.GetRolContext(exportParameter.Context).UserID, "Excel导出");
                        exportParameter.Context.LogOutsideTransaction(logInfo);
                    }
                    #endregion
                }                                            
            }
            return ExpExceptionMessage;
        }

        /// <summary>
        /// 将查询或默认的打印标签中的变量公式值转换
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="labelItems"></param>
        private static GridData CreatePrintLabel(GridData gridData, LabelItems printLabelItems)
        {
            // Rows must be inserted first: the per-group row counts this returns, together with
            // the grid's new RowCount, decide where SetGridDataPrintLabel puts each label.
            int ysRowCount = 0, bsRowCount = 0, bxRowCount = 0, yxRowCount = 0;
            gridData = InsertGridDataPrintLabelRow(gridData, printLabelItems, out ysRowCount, out bsRowCount, 
                out bxRowCount, out yxRowCount);
            SetGridDataPrintLabel(gridData, printLabelItems, ysRowCount, bsRowCount, bxRowCount, yxRowCount);
            return gridData;
        }

        /// <summary>
        /// 打印标签 GridData 插入行
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="labelItems"></param>
        /// <param name="ysRowCount"></param>
        /// <param name="bsRowCount"></param>
        /// <param name="bxRowCount"></param>
        /// <param name="yxRowCount"></param>
        /// <returns></returns>
        private static GridData InsertGridDataPrintLabelRow(GridData gridData, LabelItems labelItems,
            out int ysRowCount, out int bsRowCount, out int bxRowCount, out int yxRowCount)
        {
            //去除标签中的页码打印，页码暂不支持
            List<int> printLabelIndexList = new List<int>();
            // Labels containing "{#PageNumber}" are removed from the collection passed in, so they
            // are neither counted for rows nor written.
            for (int j = 0; j < labelItems.size(); j++)
            {
                LabelItem itemj = labelItems.get_Renamed(j);
                String labelj = itemj.Expression;
                if (labelj.Contains("{#PageNumber}"))
                {
                    printLabelIndexList.Add(j);
                }
            }
            // Removing from the highest index down keeps the lower indices still waiting valid;
            // for example, hits at 1 and 3 remove 3 first and then 1.
            printLabelIndexList.Reverse();
            foreach (int index in printLabelIndexList)
            {
                labelItems.remove(index);
            }
            //增加行
            int labelItemSize = labelItems.size();
            //获取打印标签每个 显示位置 行数 统一情况下为1行
            int[] labelItemRowArray = new int[12];//11-10-9->8-7-6->5-4-3->2-1-0 =12
            // Counts labels per position from 0 to 11; a label at any other position is not
            // counted here and is not written later.
            for (int i = 0; i <= 11; i++)
            {
                for (int j = 0; j < labelItemSize; j++)
                {
                    LabelItem item = labelItems.get_Renamed(j);
                    int location = item.Position;
                    if (location == i)
                    {
                        labelItemRowArray[i] += 1;
                    }
                }
            }
            //获取打印标签 上端 下端 行数
            int[] ysRowArray = new int[3] { labelItemRowArray[0], labelItemRowArray[1], labelItemRowArray[2] };
            int[] bsRowArray = new int[3] { labelItemRowArray[3], labelItemRowArray[4], labelItemRowArray[5] };
            int[] bxRowArray = new int[3] { labelItemRowArray[6], labelItemRowArray[7], labelItemRowArray[8] };
            int[] yxRowArray = new int[3] { labelItemRowArray[9], labelItemRowArray[10], labelItemRowArray[11] };
            // The twelve positions form four groups of three (0–2, 3–5, 6–8, 9–11), and each group
            // takes as many rows as its busiest position. For example, the default labels at
            // positions 1, 3, 4 and 5 give one row to group 0–2 and one to group 3–5, so two rows
            // go on top and none at the bottom.
            ysRowCount = ysRowArray.Max();
            bsRowCount = bsRowArray.Max();
            bxRowCount = bxRowArray.Max();
            yxRowCount = yxRowArray.Max();
            // The first two groups share the top block and the last two share the bottom block.
            int sRowCount = ysRowCount + bsRowCount;
            int xRowCount = bxRowCount + yxRowCount;
            //插入相应行
            if (sRowCount > 0)
            {
                gridData.insertRow(1, sRowCount); //防止下端出问题，抬头部分上移
            }
            if (xRowCount > 0)
            {
                // RowCount is read after the top insert, so the bottom rows land after every
                // existing row.
                gridData.insertRow(gridData.RowCount, xRowCount);
            }
            return gridData;
        }

        /// <summary>
        /// set gridDataValue
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="printTempletGroupLabelItems"></param>
        /// <param name="ysRowCount"></param>
        /// <param name="bsRowCount"></param>
        /// <param name="bxRowCount"></param>
        /// <param name="yxRowCount"></param>
        private static void SetGridDataPrintLabel(GridData gridData, LabelItems printTempletGroupLabelItems, int ysRowCount, int bsRowCount, int bxRowCount, int yxRowCount)
        {
            //获取列数
            ArrayList allColArrayList = new ArrayList();
            bool hideCol;
            for (int i = 1; i < gridData.ColCount; i++) //原因：ColCount含隐藏列数，后面数据列数含隐藏列，导致样式丢失
            {
                hideCol = gridData.getHideDataCol(i);//判断是否为隐藏列
                if (!hideCol)
                {
                    allColArrayList.Add(i);
                }
            }
            // allCol counts the non-hidden columns from 1 to ColCount - 1 and is then used as a
            // column index: right-hand labels go to column allCol and middle ones to about allCol
            // / 2.
            int allCol = allColArrayList.Count;
            int allTitleRow = printTempletGroupLabelItems.size();
            // sRow and xRow repeat the block sizes that InsertGridDataPrintLabelRow inserted.
            int sRow = ysRowCount + bsRowCount;
            int xRow = bxRowCount + yxRowCount;
            // Borders are drawn before any label is written, across columns 1 to allCol of the
            // inserted rows.
            gridData = GridDataDeal(gridData, sRow, xRow, allCol);//加边框
            for (int i = 0; i <= 11; i++)
            {
                // index numbers the labels at position i in list order, starting at 1, and picks
                // the row within the group.
                int index = 0;
                for (int j = 0; j < allTitleRow; j++)
                {
                    LabelItem item = printTempletGroupLabelItems.get_Renamed(j);
                    int location = item.Position;
                    if (location == i)
                    {
                        index += 1;
                        //获取行列数
                        int row = 0;
                        int col = 0;
                        switch (i)
                        {
                            case 0:
                                // Group 0–2 fills the top block downward from row 1.
                                row = index;
                                col = 1;
                                GridCell gridCell000 = gridData.getCell(col, row);
                                gridCell000.HorzAlign = 1;
                                gridCell000 = CreateGridCell(gridCell000, item);
                                gridData.setCell(gridCell000);
                                break;
                            case 1:
                                row = index;
                                if (allCol > 2)
                                {
                                    // The middle column is allCol / 2 rounded up: 5 columns give
                                    // column 3, and 6 columns also give column 3.
                                    col = allCol % 2 == 0 ? allCol / 2 : (allCol + 1) / 2;
                                    GridCell gridCell002 = gridData.getCell(col, row);
                                    gridCell002.HorzAlign = 3;
                                    gridCell002 = CreateGridCell(gridCell002, item);
                                    gridData.setCell(gridCell002);
                                }
                                else
                                {
                                    // With two or fewer columns, the middle text is put before
                                    // column 2's existing text, separated by a run of spaces; only
                                    // font name, size and row height are set here, not bold,
                                    // colour or the other styles.
                                    col = 2;
                                    GridCell gridCell002 = gridData.getCell(col, row);
                                    gridCell002.HorzAlign = 2;
                                    gridCell002.FontName = item.Font.Name;
                                    gridCell002.FontSize = item.Font.Size;
                                    gridCell002.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell002.CellData;
                                    gridCell002.CellData = item.Expression + "                     " + preLanel;
                                    gridData.setCell(gridCell002);
                                }
                                break;
                            case 2:
                                row = index;
                                col = allCol;
                                if (allCol > 2)
                                {
                                    GridCell gridCell002 = gridData.getCell(col, row);
                                    gridCell002.HorzAlign = 2;
                                    gridCell002 = CreateGridCell(gridCell002, item);
                                    gridData.setCell(gridCell002);
                                }
                                else
                                {
                                    GridCell gridCell002 = gridData.getCell(col, row);
                                    gridCell002.HorzAlign = 2;
                                    gridCell002.FontName = item.Font.Name;
                                    gridCell002.FontSize = item.Font.Size;
                                    gridCell002.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell002.CellData;
                                    // For right-hand positions with two or fewer columns, the text
                                    // is appended after the existing text of column allCol.
                                    gridCell002.CellData = preLanel + "                     " + item.Expression;
                                    gridData.setCell(gridCell002);
                                }
                                break;
                            case 3:
                                // Group 3–5 fills upward from the last top row: with ys 1 and bs
                                // 2, the first label goes to row 3 and the second to row 2.
                                row = ysRowCount + bsRowCount - (index - 1);
                                col = 1;
                                GridCell gridCell100 = gridData.getCell(col, row);
                                gridCell100.HorzAlign = 1;
                                gridCell100 = CreateGridCell(gridCell100, item);
                                gridData.setCell(gridCell100);
                                break;
                            case 4:
                                row = ysRowCount + bsRowCount - (index - 1);
                                if (allCol > 2)
                                {
                                    col = allCol % 2 == 0 ? allCol / 2 : (allCol + 1) / 2;
                                    GridCell gridCell102 = gridData.getCell(col, row);
                                    gridCell102.HorzAlign = 3;
                                    gridCell102 = CreateGridCell(gridCell102, item);
                                    gridData.setCell(gridCell102);
                                }
                                else
                                {
                                    col = 2;
                                    GridCell gridCell102 = gridData.getCell(col, row);
                                    gridCell102.HorzAlign = 2;
                                    gridCell102.FontName = item.Font.Name;
                                    gridCell102.FontSize = item.Font.Size;
                                    gridCell102.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell102.CellData;
                                    gridCell102.CellData = item.Expression + "                     " + preLanel;
                                    gridData.setCell(gridCell102);
                                }
                                break;
                            case 5:
                                row = ysRowCount + bsRowCount - (index - 1);
                                col = allCol;
                                if (allCol > 2)
                                {
                                    GridCell gridCell102 = gridData.getCell(col, row);
                                    gridCell102.HorzAlign = 2;
                                    gridCell102 = CreateGridCell(gridCell102, item);
                                    gridData.setCell(gridCell102);
                                }
                                else
                                {
                                    GridCell gridCell102 = gridData.getCell(col, row);
                                    gridCell102.HorzAlign = 2;
                                    gridCell102.FontName = item.Font.Name;
                                    gridCell102.FontSize = item.Font.Size;
                                    gridCell102.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell102.CellData;
                                    gridCell102.CellData = preLanel + "                     " + item.Expression;
                                    gridData.setCell(gridCell102);
                                }
                                break;
                            case 6:
                                // Group 6–8 fills downward from the first bottom row: with
                                // RowCount 20, bx 1 and yx 2, its first label goes to row 20 - 1 -
                                // 1 - 2 + 1 = 17.
                                row = gridData.RowCount - 1 - bxRowCount - yxRowCount + index;
                                col = 1;
                                GridCell gridCell200 = gridData.getCell(col, row);
                                gridCell200.HorzAlign = 1;
                                gridCell200 = CreateGridCell(gridCell200, item);
                                gridData.setCell(gridCell200);
                                break;
                            case 7:
                                row = gridData.RowCount - 1 - bxRowCount - yxRowCount + index;
                                if (allCol > 2)
                                {
                                    col = allCol % 2 == 0 ? allCol / 2 : (allCol + 1) / 2;
                                    GridCell gridCell202 = gridData.getCell(col, row);
                                    gridCell202.HorzAlign = 3;
                                    gridCell202 = CreateGridCell(gridCell202, item);
                                    gridData.setCell(gridCell202);
                                }
                                else
                                {
                                    col = 2;
                                    GridCell gridCell202 = gridData.getCell(col, row);
                                    gridCell202.HorzAlign = 2;
                                    gridCell202.FontName = item.Font.Name;
                                    gridCell202.FontSize = item.Font.Size;
                                    gridCell202.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell202.CellData;
                                    gridCell202.CellData = item.Expression + "                     " + preLanel;
                                    gridData.setCell(gridCell202);
                                }
                                break;
                            case 8:
                                row = gridData.RowCount - 1 - bxRowCount - yxRowCount + index;
                                col = allCol;
                                if (allCol > 2)
                                {
                                    GridCell gridCell202 = gridData.getCell(col, row);
                                    gridCell202.HorzAlign = 2;
                                    gridCell202 = CreateGridCell(gridCell202, item);
                                    gridData.setCell(gridCell202);
                                }
                                else
                                {
                                    GridCell gridCell202 = gridData.getCell(col, row);
                                    gridCell202.HorzAlign = 2;
                                    gridCell202.FontName = item.Font.Name;
                                    gridCell202.FontSize = item.Font.Size;
                                    gridCell202.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell202.CellData;
                                    gridCell202.CellData = preLanel + "                     " + item.Expression;
                                    gridData.setCell(gridCell202);
                                }
                                break;
                            case 9:
                                // Group 9–11 continues below: with RowCount 20 and yx 2, its
                                // labels go to rows 18 and 19, the last row before RowCount.
                                row = gridData.RowCount - 1 - yxRowCount + index;
                                col = 1;
                                GridCell gridCell300 = gridData.getCell(col, row);
                                gridCell300.HorzAlign = 1;
                                gridCell300 = CreateGridCell(gridCell300, item);
                                gridData.setCell(gridCell300);
                                break;
                            case 10:
                                row = gridData.RowCount - 1 - yxRowCount + index;
                                if (allCol > 2)
                                {
                                    col = allCol % 2 == 0 ? allCol / 2 : (allCol + 1) / 2;
                                    GridCell gridCell302 = gridData.getCell(col, row);
                                    gridCell302.HorzAlign = 3;
                                    gridCell302 = CreateGridCell(gridCell302, item);
                                    gridData.setCell(gridCell302);
                                }
                                else
                                {
                                    col = 2;
                                    GridCell gridCell302 = gridData.getCell(col, row);
                                    gridCell302.HorzAlign = 2;
                                    gridCell302.FontName = item.Font.Name;
                                    gridCell302.FontSize = item.Font.Size;
                                    gridCell302.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell302.CellData;
                                    gridCell302.CellData = item.Expression + "                     " + preLanel;
                                    gridData.setCell(gridCell302);
                                }
                                break;
                            case 11:
                                row = gridData.RowCount - 1 - yxRowCount + index;
                                col = allCol;
                                if (allCol > 2)
                                {
                                    GridCell gridCell302 = gridData.getCell(col, row);
                                    gridCell302.HorzAlign = 2;
                                    gridCell302 = CreateGridCell(gridCell302, item);
                                    gridData.setCell(gridCell302);
                                }
                                else
                                {
                                    GridCell gridCell302 = gridData.getCell(col, row);
                                    gridCell302.HorzAlign = 2;
                                    gridCell302.FontName = item.Font.Name;
                                    gridCell302.FontSize = item.Font.Size;
                                    gridCell302.RowHeight = SetRowHeight(item);
                                    string preLanel = gridCell302.CellData;
                                    gridCell302.CellData = preLanel + "                     " + item.Expression;
                                    gridData.setCell(gridCell302);
                                }
                                break;
                            default: break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置打印标签
        /// </summary>
        /// <param name="labelItems"></param>
        private static LabelItems SetDefaultGridDataPrintLabel(LabelItems labelItems)
        {
            //添加标题
            LabelItem labelItemsItem1 = new LabelItem();
            // Adds four labels to the collection passed in and returns that same collection: the
            // main title at position 1 in size 20, then the unit caption, the "{时期}" formula and
            // the money unit at positions 3, 4 and 5 in size 8. Only Name is given a font name
            // here; Font.Name, which SetRowHeight and the cells use, keeps whatever LabelItem
            // sets.
            labelItemsItem1.Name = "宋体";
            labelItemsItem1.Font.Size = 20;
            labelItemsItem1.Position = 1;
            labelItemsItem1.Expression = "{#RPTMAINTITLE}";
            labelItems.add(labelItemsItem1);
            //添加编制单位
            LabelItem labelItemsItem3 = new LabelItem();
            labelItemsItem3.Name = "宋体";
            labelItemsItem3.Font.Size = 8;
            labelItemsItem3.Position = 3;
            // [sys_unittitle] is replaced with the caption of the export's entity row, not through
            // the data query.
            labelItemsItem3.Expression = "编制单位：{[sys_unittitle]}";
            labelItems.add(labelItemsItem3);
            //添加时期
            LabelItem labelItemsItem4 = new LabelItem();
            labelItemsItem4.Name = "宋体";
            labelItemsItem4.Font.Size = 8;
            labelItemsItem4.Position = 4;
            // This placeholder has no '#' prefix, so it goes through the formula syntax check and
            // the data query.
            labelItemsItem4.Expression = "{时期}";
            labelItems.add(labelItemsItem4);
            //添加金额单位
            LabelItem labelItemsItem5 = new LabelItem();
            labelItemsItem5.Name = "宋体";
            labelItemsItem5.Font.Size = 8;
            labelItemsItem5.Position = 5;
            labelItemsItem5.Expression = "金额单位：{#RPTMONEYUNIT}";
            labelItems.add(labelItemsItem5);
            return labelItems;
        }

        /// <summary>
        /// Returns the view of the first master entity of the task, in MasterEntitiesID order,
        /// whose table is not a period entity; returns null when the task has no master entity or
        /// every one is a period entity.
        /// </summary>
        private static EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context)
        {
            IRunTimeViewCtlWithAuthority rCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine taskDefine = rCtlWithAuthority.QueryTaskDefine(taskid);
            IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            int num = taskDefine.MasterEntitiyCount;
            for (int index = 0; index < num; ++index)
            {
                int entityId = taskDefine.MasterEntitiesID[index];
                EntityViewDefine entityViewDefine = entityViewRuntimeController.QueryEntityView(entityId);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据用户的选择，生成用于填报显示的NameValueSet
        /// </summary>
        /// <returns></returns>
        private static NameValueSet BuildNameValueSetEntity(IContext context, int taskId, string entityKeyData, string period)
        {
            // Builds the master keys as text and parses them: with entity field key E, entity key
            // X, period field key P and period Y, the string is E:"X",P:"Y". The entity part is
            // later read back by its field key to find the unit for [sys_unittitle].
            NameValueSet masterKeys = new NameValueSet();
            string entityKey = DataInputCommon.GetEntityFieldKey(context, taskId, false);
            string periodKey = DataInputCommon.GetEntityFieldKey(context, taskId, true);
            //以下是固定格式。如果对这段字符串的来龙去脉有疑问，请联系相关的程序员
            masterKeys.ParseString(string.Format("{0}:\"{1}\",{2}:\"{3}\"", entityKey, entityKeyData, periodKey, period));
            return masterKeys;
        }

        //输出打印标签
        private static GridCell CreateGridCell(GridCell gridCell, LabelItem labelItem)
        {
            // Copies the label's text, row height and all font attributes onto the cell and
            // returns the cell it was given; the caller still has to call setCell.
            gridCell.FontName = labelItem.Font.Name;
            gridCell.FontSize = labelItem.Font.Size;
            gridCell.CellData = labelItem.Expression;
            gridCell.RowHeight = SetRowHeight(labelItem);
            gridCell.FontBold = labelItem.Font.Bold;
            gridCell.FontColor = labelItem.Font.Color;
            gridCell.FontItalic = labelItem.Font.Italic;
            gridCell.FontStrikeOut = labelItem.Font.Strikeout;
            gridCell.FontUnderLine = labelItem.Font.Underline;
            return gridCell;
        }

        //设置行高
        private static int SetRowHeight(LabelItem labelItem)
        {
            // The two lists pair up by index: a Font.Size equal to one of the negative values is
            // replaced by the size at the same index in the second list, so -16 becomes 12 and -56
            // becomes 42; any other size is used unchanged, in points.
            ArrayList listPoint = new ArrayList() { -56, -48, -35, -32, -29, -24, -21, -20, -19, -16, -14, -12, -10, -9, -7 };
            ArrayList listSize = new ArrayList() { 42, 36, 26, 24, 22, 18, 16, 15, 14, 12, 11, 9, 8, 7, 5 };
            int fontSize = labelItem.Font.Size;
            string fontName = labelItem.Font.Name;
            Font font = listPoint.Contains(fontSize) ? new Font(fontName, System.Convert.ToInt32(listSize[listPoint.IndexOf(fontSize)])) : new Font(fontName, fontSize);
            // The height is that of the label text measured with GDI+ on a scratch 100 × 100
            // bitmap, cut to an int; a size of zero, or a negative size not in the list, makes the
            // Font constructor throw an ArgumentException.
            return (int)Graphics.FromImage(new Bitmap(100, 100)).MeasureString(labelItem.Expression, font).Height;
        }

        //处理打印标签行
        private static GridData GridDataDeal(GridData gridData, int sRow, int xRow, int allCol)
        {
            // Top rows 1 to sRow get top, left and right edges, and a bottom edge on every row
            // except sRow, the row next to the table; columns run from 1 to allCol.
            for (int i = 1; i <= sRow; i++)
            {
                for (int j = 1; j <= allCol; j++)
                {
                    GridCell gridCell = gridData.getCell(j, i);
                    if (i == sRow)
                    {
                        gridCell = SetGridDataBsBorderStyle(gridCell, true);
                    }
                    else
                    {
                        gridCell = SetGridDataBsBorderStyle(gridCell, false);
                    }
                    gridData.setCell(gridCell);
                }
            }
            // Bottom rows are counted back from RowCount: i = 1 is row RowCount - 1, the last row,
            // which gets no top edge, and the other bottom rows get all four. Edges are only ever
            // set to style 1, never cleared.
            for (int i = 1; i <= xRow; i++)
            {
                for (int j = 1; j <= allCol; j++)
                {
                    GridCell gridCell = gridData.getCell(j, gridData.RowCount - i); ;
                    if (i == 1)
                    {
                        gridCell = SetGridDataBxBorderStyle(gridCell, true);
                    }
                    else
                    {
                        gridCell = SetGridDataBxBorderStyle(gridCell, false);
                    }
                    gridData.setCell(gridCell);
                }
            }
            return gridData;
        }

        //上半部分边框显示
        private static GridCell SetGridDataBsBorderStyle(GridCell gridCell, bool flag)
        {
            // When flag is true, the bottom edge is left as it was.
            gridCell.setTEdgeStyle(1);
            gridCell.setLEdgeStyle(1);
            gridCell.REdgeStyle = 1;
            if (!flag)
            {
                gridCell.BEdgeStyle = 1;
            }
            return gridCell;
        }

        //下半部分边框显示
        private static GridCell SetGridDataBxBorderStyle(GridCell gridCell, bool flag)
        {
            // When flag is true, the top edge is left as it was.
            if (!flag)
            {
                gridCell.setTEdgeStyle(1);
            }
            gridCell.setLEdgeStyle(1);
            gridCell.REdgeStyle = 1;
            gridCell.BEdgeStyle = 1;
            return gridCell;
        }
    }
}
