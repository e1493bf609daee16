/*
 * Shows check, validation or formula-run messages in a grid inside a dockable window, and lets the
 * user filter them by severity, export or print them, edit an error explanation, and jump to the
 * data an entry refers to. SetInformationToWindow prunes Informations to the requested view type
 * and resets the per-view state. RefreshCheckList then filters by the three toolbar check boxes,
 * InitGridStyle sizes the grid and writes its headers, and InitGridData fills one grid row per
 * shown entry starting at row 2. Three dictionaries built during filling tie grid rows to their
 * CheckErrorData, to source indexes in Informations, and to positions in listInfo, whose HTML
 * fragments export and print join together. The click, select and double-click handlers and
 * RefreshCheckErrorData all read those maps and raise the form's events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using CaltaFen.ROL.UI.DataInput.InformationViewer;
using CaltaFen.ROL.UI.DataInput.MSG;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.JavaLib.src.grid.convertor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Common.Guide;
using CaltaFen.ROL.FmlRun.CS.Check;
using CaltaFen.CommonControl.StrPrinter;
using CaltaFen.CommonControl;
using System.ComponentModel;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.DataBase;
using System.Text.RegularExpressions;
using System.IO;
using CaltaFen.Library.Imports.Pdf;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    /// <summary>
    /// 审核操作结果查看窗口
    /// </summary>
    public partial class InformationViewerForm : DockContent
    {
        /// <summary>
        /// 查看的结果类型，默认为审核
        /// </summary>
        private CheckViewEnum _viewEnum = CheckViewEnum.CheckView;

        /// <summary>
        /// HTML fragments used by export and print. In the formula view every shown row adds one.
        /// In other views only rows whose explanation cell is filled add one, so positions here do
        /// not follow grid rows and are reached through rowIndexDict.
        /// </summary>
        private List<string> listInfo = new List<string>();
        /// <summary>
        /// Maps a grid row number to a position in listInfo. It is filled only in non-formula
        /// views, for rows given an explanation fragment, and its keys decide whether an edited
        /// explanation is written back to the grid.
        /// </summary>
        private Dictionary<int, int> rowIndexDict = new Dictionary<int, int>();
        /// <summary>
        /// Maps a grid row number to the CheckErrorData shown there, for every displayed row. The
        /// click, select and double-click handlers look up CurRow or rowNum here and do nothing for
        /// rows not in it, such as header row 1.
        /// </summary>
        private Dictionary<int, CheckErrorData> errorDatasSet = new Dictionary<int, CheckErrorData>();
        /// <summary>
        /// Supplies the captions for the three severity check boxes; it is kept so that a check box
        /// change can rebuild the view with the same captions.
        /// </summary>
        private CheckKindName _checkKind = null; 

        /// <summary>
        /// Maps a grid row number to the index of its entry in Informations, so that an edited
        /// explanation can be written back to the source list. Example: with entries 0 and 2 shown,
        /// rows 2 and 3 map to 0 and 2.
        /// </summary>
        private Dictionary<int, int> infosDict = new Dictionary<int, int>();
        /// <summary>
        /// Passed to the explanation dialog together with Period and AreaCode; TaskId also goes to
        /// ErrorInfoCtrl on double-click.
        /// </summary>
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string AreaCode { get; set; }
        /// <summary>
        /// Source entries. SetInformationToWindow removes entries of other view types from this
        /// list itself, and infosDict indexes point into the list as pruned.
        /// </summary>
        public List<Information> Informations { get; set; }

        /// <summary>
        /// Raised with the row's CheckErrorData when a cell is selected, and on double-click when
        /// no field link is sent.
        /// </summary>
        public event DelegateSendLocation SendLocation;

        /// <summary>
        /// Raised with the current view type and the edited data after the explanation dialog
        /// returns OK for a row that has an explanation fragment.
        /// </summary>
        public event RefreshCheckErrorDataHandler RefreshCheckErrorDataEvent;

        public InformationViewerForm()
        {
            InitializeComponent();

            // ORs two option bits into the grid's ActOptions, keeping any bits already set. The
            // grid's cell events are attached here, while the toolbar and SizeChanged handlers are
            // attached in InitializeComponent.
            axJQGridView.ActOptions |= 4096;
            axJQGridView.ActOptions |= 2048;
            axJQGridView.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(axJQGridView_OnCellClick);
            axJQGridView.OnMouseDown += new AxJQGridViewControl.IJQGridViewEvents_OnMouseDownEventHandler(axJQGridView_OnMouseDown);
            axJQGridView.OnDblClick += new EventHandler(axJQGridView_OnDblClick);
            axJQGridView.AfterSelectCell += new AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEventHandler(axJQGridView_AfterSelectCell);
        }

        /// <summary>
        /// 设置要显示的审核/校验/公式执行错误数据集合
        /// </summary>
        public void SetInformationToWindow(CheckViewEnum viewEnum, CheckKindName checkKind)
        {
            // With nothing to show, the grid, maps, title and stored view type keep their previous
            // values.
            if (this.Informations == null || this.Informations.Count <= 0)
            {
                return;
            }

            // Walks backwards so that RemoveAt does not shift entries not yet visited; ViewType is
            // compared with the enum member's name as text.
            for (var i = this.Informations.Count - 1; i >= 0; i--)
            {
                if (!this.Informations[i].ViewType.Equals(viewEnum.ToString()))
                {
                    this.Informations.RemoveAt(i);
                }
            }

            // If no entry has this view type, the method also returns before storing viewEnum, so
            // the previous view stays in place.
            if (this.Informations.Count <= 0)
            {
                return;
            }

            this._viewEnum = viewEnum;
            this._checkKind = checkKind;

            // InitGridData rebuilds all row maps from scratch; clearing them first keeps stale row
            // numbers from a larger earlier list out of the lookups.
            this.rowIndexDict.Clear();
            this.listInfo.Clear();
            this.infosDict.Clear();
            this.errorDatasSet.Clear();
            this.Text = CheckViewUtil.GetFormTitle(viewEnum);
            // Lets pending window messages, such as repainting the new title, run before the grid
            // is rebuilt.
            Application.DoEvents();
            RefreshCheckList(viewEnum);
        }

        /// <summary>
        /// 刷新审核列表
        /// </summary>
        private void RefreshCheckList(CheckViewEnum viewEnum)
        {
            // Grid updates are batched, and the finally block ends the batch even on the early
            // return or an exception.
            axJQGridView.BeginUpdate();
            try
            {
                List<string> colTitles = CheckViewUtil.GetColTitles(viewEnum);
                if (colTitles.Count <= 0) return;

                // Snapshot of the three toolbar check boxes, read once so that every entry is
                // filtered with the same settings.
                CheckResultOptionItem optionItem = new CheckResultOptionItem();
                optionItem.IsShowErrorType = this.tschkError.Checked;
                optionItem.IsShowWarningType = this.tschkWarning.Checked;
                optionItem.IsShowPromptType = this.tschkInfo.Checked;

                List<Information> informations = new List<Information>();
                Dictionary<int, int> listDict = new Dictionary<int, int>();
                int tempIndex = -1;
                // tempIndex counts every entry, including ones whose Data is not CheckErrorData,
                // so it stays the index into Informations. Example: entries error, warning, error
                // with warnings unchecked give two shown items and listDict 0 to 0, 1 to 2.
                foreach (var item in Informations)
                {
                    CheckErrorData checkErrorData = item.Data as CheckErrorData;
                    tempIndex++;
                    if (checkErrorData != null)
                    {
                        bool flag = IsShowErrorData(checkErrorData, optionItem);
                        if (flag)
                        {
                            informations.Add(item);
                            if (!listDict.ContainsKey(informations.Count - 1))
                                listDict.Add(informations.Count - 1, tempIndex);
                        }
                    }
                }

                // Captions are replaced only when a CheckKindName was given; otherwise the
                // designer captions stay.
                if(this._checkKind != null)
                {
                    this.tschkError.Text = this._checkKind.Error;
                    this.tschkWarning.Text = this._checkKind.Warning;
                    this.tschkInfo.Text = this._checkKind.Hint;
                }
                // InitGridStyle must run first, because its Reset sizes the grid for the filtered
                // count before InitGridData writes rows.
                this.InitGridStyle(viewEnum, colTitles,informations.Count);
                this.InitGridData(viewEnum, informations, listDict);
            }
            finally
            {
                axJQGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Fills the data rows. Entry i of showInfos goes to grid row i + 2, since row 0 is hidden
        /// and row 1 holds the headers, and its sequence number is i + 1. Each row is recorded in
        /// errorDatasSet and infosDict and, where an explanation exists, in rowIndexDict and
        /// listInfo.
        /// </summary>
        private void InitGridData(CheckViewEnum viewEnum, List<Information> showInfos, Dictionary<int, int> mapCache)
        {
            for (int i = 0; i < showInfos.Count; i++)
            {
                CheckErrorData data = showInfos[i].Data as CheckErrorData;
                if (data != null)
                {
                    var listIndex = -1;
                    // When mapCache has no entry for i, listIndex stays -1 and no infosDict entry
                    // is made for the row.
                    if (mapCache.ContainsKey(i))
                    {
                        listIndex = mapCache[i];
                    }
                    int rowIndex = i + 2;
                    if (listIndex >= 0 && !this.infosDict.ContainsKey(rowIndex))
                    {
                        this.infosDict.Add(rowIndex, listIndex);
                    }

                    if (!this.errorDatasSet.ContainsKey(rowIndex))
                    {
                        this.errorDatasSet.Add(rowIndex, data);
                    }
                    JQGridCell cell = axJQGridView.GridData.GetCell(1, rowIndex);

                    cell.CellData = (i + 1).ToString();
                    cell.HorzAlign = TxCellTextAlign.TXALIGN_CENTER;
                    cell.CanModify = false;

                    // The grid shows the decoded context text, while the HTML fragments built
                    // below receive ContextData as stored.
                    string contextData = System.Web.HttpUtility.HtmlDecode(data.ContextData);
                    cell = axJQGridView.GridData.GetCell(2, rowIndex);
                    // Four parts joined by newlines. The double-click handler relies on Title and
                    // one newline coming first in this text to locate the clicked character within
                    // Expression.
                    cell.CellData = data.Title + "\n" + data.Expression + "\n" + data.Description + "\n" + contextData;

                    // Outside the formula view the message text takes CheckErrorColor, converted
                    // from an HTML colour string, when one is given; otherwise the cell keeps its
                    // current font colour.
                    if (viewEnum != CheckViewEnum.FmlView)
                    {
                        //拿到字体颜色
                        uint cuColor = cell.FontColor;
                        if (!string.IsNullOrEmpty(data.CheckErrorColor))
                        {
                            cuColor = GridColorConverter.HtmlColorToUint(data.CheckErrorColor);
                        }
                        cell.FontColor = cuColor;
                    }
                    cell.CanModify = false;
                    cell.WrapLine = true;

                    if (viewEnum != CheckViewEnum.FmlView)
                    {
                        cell = axJQGridView.GridData.GetCell(3, rowIndex);

                        // Column 3 shows element 4 of ErrorExplain and column 4 shows element 0,
                        // so ErrorExplain must hold at least five items here. Only rows with a
                        // non-empty element 4 and a non-system formula get column 3 text, an HTML
                        // fragment and a rowIndexDict entry, so other rows are absent from export
                        // and print.
                        if (!string.IsNullOrEmpty(data.ErrorExplain[4]) 
                            && !FormulaDefine.IsSystemFormula(data.FmlId))
                        {
                            cell.CellData = data.ErrorExplain[4];
                            listInfo.Add(this.SetHtml(data.ErrorExplain, data.Title, data.Expression, data.Description, data.ContextData));
                            // Add throws on a repeated key; keys are unique within one fill
                            // because the maps are cleared before each fill.
                            rowIndexDict.Add(i + 2, this.listInfo.Count - 1);
                        }
                       
                        cell.CanModify = false;
                        cell.DataType = TxCellDataType.TXTYPE_TXT;
                        cell.HorzAlign = TxCellTextAlign.TXALIGN_CENTER;
                        cell.WrapLine = true;

                        cell = axJQGridView.GridData.GetCell(4, rowIndex);
                        if (!string.IsNullOrEmpty(data.ErrorExplain[0]) 
                            && !FormulaDefine.IsSystemFormula(data.FmlId))
                        {
                            cell.CellData = data.ErrorExplain[0];
                        }

                        cell.CanModify = false;
                        cell.WrapLine = true;
                    }
                    else
                    {
                        // The formula view has only columns 1 and 2, and every shown row gets a
                        // plain HTML fragment without table markup.
                        listInfo.Add(this.SetHtml(data.Title, data.Expression, data.Description));
                    }


                    // The row height grows to fit the wrapped multi-line text.
                    axJQGridView.GridData.set_RowAutoSize(rowIndex, true);
                }
            }

            // Draws grey solid borders on every visible cell; both loops start at 1 to skip the
            // hidden row 0 and column 0.
            for (int i = 1; i < this.axJQGridView.ColCount; i++)
            {
                for (int j = 1; j < this.axJQGridView.RowCount; j++)
                {
                    JQGridCell cell = this.axJQGridView.GridData.GetCell(i, j);
                    cell.BEdgeStyle = TxCellEdgeStyle.TXEDGE_SOLID;
                    cell.LEdgeStyle = TxCellEdgeStyle.TXEDGE_SOLID;
                    cell.REdgeStyle = TxCellEdgeStyle.TXEDGE_SOLID;
                    cell.TEdgeStyle = TxCellEdgeStyle.TXEDGE_SOLID;
                    uint color = 0x808080;
                    cell.BEdgeColor = color;
                    cell.LEdgeColor = color;
                    cell.TEdgeColor = color;
                    cell.REdgeColor = color;
                }
            }
        }

        #region 初始化表格样式

        /// <summary>
        /// 初始化表格样式(第一列为序号，后是审核内容)
        /// </summary>
        /// <param name="colTitles"></param>
        private void InitGridStyle(CheckViewEnum viewEnum, List<string> colTitles, int totalInfosCount)
        {
            // Allocates one extra column and two extra rows: hidden column 0 and row 0, plus
            // header row 1. Example: 4 titles and 10 entries give 5 columns and 12 rows.
            this.axJQGridView.GridData.Reset(colTitles.Count + 1, totalInfosCount + 2);

            this.axJQGridView.set_ColVisible(0, false);
            this.axJQGridView.set_RowVisible(0, false);

            // Header text goes in row 1, starting at column 1.
            for (int i = 0; i < colTitles.Count; i++)
            {
                JQGridCell cell = this.axJQGridView.GridData.GetCell(i + 1, 1);
                cell.CellData = colTitles[i];
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = TxCellTextAlign.TXALIGN_CENTER;
            }

            this.axJQGridView.LockHead(1, 1);

            // Column 2 takes the remaining width. In other views the fixed columns total 35 + 83 +
            // 225 = 343 pixels and 370 is subtracted from the control width; the formula view
            // subtracts 80 and uses a 50-pixel column 1.
            if (viewEnum == CheckViewEnum.FmlView)
            {
                this.axJQGridView.GridData.set_ColWidths(1, 50);
                this.axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 80);
            }
            else
            {
                this.axJQGridView.GridData.set_ColWidths(1, 35);
                this.axJQGridView.GridData.set_ColWidths(4, 225);
                this.axJQGridView.GridData.set_ColWidths(3, 83);
                this.axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 370);
            }
        }

        #endregion

        /// <summary>
        /// 判断是否显示错误信息
        /// </summary>
        /// <param name="checkErrorData"></param>
        /// <param name="optionItem"></param>
        /// <returns></returns>
        private bool IsShowErrorData(CheckErrorData checkErrorData, CheckResultOptionItem optionItem)
        {
            // Each of the three known kinds is hidden only when its own check box is cleared; any
            // other kind is always shown, whatever the boxes say.
            switch (checkErrorData.Kind)
            {
                case FormulaCheckKind.Error:
                    if (!optionItem.IsShowErrorType) return false;
                    break;
                case FormulaCheckKind.Warn:
                    if (!optionItem.IsShowWarningType) return false;
                    break;
                case FormulaCheckKind.Prompt:
                    if (!optionItem.IsShowPromptType) return false;
                    break;
                default:
                    return true;
            }
            return true;
        }
        /// <summary>
        /// 转换为html格式
        /// </summary>
        /// <param name="title"></param>
        /// <param name="expression"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        private string SetHtml(string title, string expression, string description)
        {
            // Formula-view fragment: three encoded div blocks ending in a line break with no table
            // row, which is why export in that view adds no table wrapper.
            return "<div>" + System.Web.HttpUtility.HtmlEncode(title)
                   + "</div><div>" + System.Web.HttpUtility.HtmlEncode(expression) + "</div><div>" + System.Web.HttpUtility.HtmlEncode(description) + "</div><br/>";

        }

        /// <summary>
        /// Table-row fragment for the other views. The first cell holds the encoded title,
        /// expression and description, element 4 of errorExplain as link text, and contextData as
        /// given; the second cell holds element 0 of errorExplain.
        /// </summary>
        private string SetHtml(List<string> errorExplain, string title, string expression, string description, string contextData)
        {
            string sErrorExplain = errorExplain[0];
            // When element 0 is empty, the second cell holds only a line break.
            if (String.IsNullOrEmpty(sErrorExplain))
            {
                return "<tr><td><div>" + System.Web.HttpUtility.HtmlEncode(title)
                   + "&nbsp;&nbsp;&nbsp;<span style = 'margin-left: 10px;'><a href='' style='text-decoration: underline; color: Blue;'>" + errorExplain[4] + "</a></span>"
                   + "</div><div>" + System.Web.HttpUtility.HtmlEncode(expression) + "</div><div>" + System.Web.HttpUtility.HtmlEncode(description)
                    + "</div><div>" + contextData + "</div></td><td><br>"
                 + "</td></tr><br>";
            }

            // CRLF pairs in the explanation become HTML breaks so that they render as line breaks
            // in the HTML.
            sErrorExplain = sErrorExplain.Replace("\r\n", "<br>");
            return "<tr><td><div>" + System.Web.HttpUtility.HtmlEncode(title) +
                "&nbsp;&nbsp;&nbsp;" +
                "<a href='' style='text-decoration: underline; color: Blue;'>" + errorExplain[4] + "</a>" +
                "</div><div>" + System.Web.HttpUtility.HtmlEncode(expression) +
                "</div><div>" + System.Web.HttpUtility.HtmlEncode(description) +
                "</div><div>" + contextData +
                "</div></td><td><br>" + sErrorExplain +
                "</td></tr><br>";
        }

        #region 功能菜单事件

        private void tsbtnExport_Click(object sender, EventArgs e)
        {
            StringBuilder tempSb = new StringBuilder();

            // Formula-view fragments are plain divs and are joined as they are; the other
            // fragments are table rows and need an enclosing table.
            if (this._viewEnum == CheckViewEnum.FmlView)
            {
                foreach (var item in listInfo)
                {
                    tempSb.Append(item);
                }
            }
            else
            {
                tempSb.Append("<div><table><tbody>");
                foreach (var item in listInfo)
                {
                    tempSb.Append(item);
                }
                tempSb.Append("</tbody></table></div>");
            }
            // The text form drives the empty check and the text and Excel outputs; the PDF is
            // built from the HTML itself.
            string exportString = ExportHtmlToText.ExportHtmlStringToText(tempSb.ToString());
            if (String.IsNullOrEmpty(exportString))
            {
                CommonMsgDlg.WarnDlg("没有审核错误，无法导出。");
                return;
            }

            // The file name defaults to the window title set by SetInformationToWindow.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.FileName = this.Text;
            sfd.Filter = "Adobe Acrobat Document(*.pdf)|*.pdf|文本文档(*.txt)|*.txt|Excel文件(*.xls)|*.xls";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // FilterIndex is 1-based and follows the order in Filter: 1 is PDF, 2 is text,
                    // and any other value is Excel.
                    if (sfd.FilterIndex == 1)
                    {
                        using (FileStream newFileStream = new FileStream(sfd.FileName, FileMode.Create))
                        {
                            PdfGenerator.GeneratePdfFromHtml(new StringReader(tempSb.ToString()), newFileStream);
                        }

                    }
                    else if (sfd.FilterIndex == 2)
                    {
                        System.IO.File.WriteAllText(sfd.FileName, exportString);
                    }
                    else
                    {
                        ExportToExcel.ExportExcel(exportString, sfd.FileName);
                    }

                    // The file is opened with the shell's program for its file type.
                    if (CommonMsgDlg.YesNoDlg("导出成功，是否打开文件？") == DialogResult.Yes)
                    {
                        Process.Start(sfd.FileName);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while writing or opening the file is shown as a warning instead
                    // of propagating.
                    CommonMsgDlg.WarnDlg(ex.Message);
                }
            }
        }

        private void tsbtnPrint_Click(object sender, EventArgs e)
        {           
            try
            {
                StringBuilder tempSb = new StringBuilder();
                // Print always wraps the fragments in a table, in the formula view as well, and
                // prints the text form one line per CRLF-separated piece.
                tempSb.Append("<div><table><tbody>");
                foreach (var item in listInfo)
                {
                    tempSb.Append(item);
                }
                tempSb.Append("</tbody></table></div>");
                string exportString = ExportHtmlToText.ExportHtmlStringToText(tempSb.ToString());
                if (String.IsNullOrEmpty(exportString))
                {
                    CommonMsgDlg.WarnDlg("没有审核错误，无法打印。");
                    return;
                }
                StringPrinter.PrintStrings(Regex.Split(exportString, "\r\n"), true);
            }
            catch (Exception ex)
            {
                CommonMsgDlg.WarnDlg(ex.Message);
            }
        }

        #endregion

        #region SheetView事件

        private void axJQGridView_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            // Only column 3, the explanation column, opens the editor, and only for rows in
            // errorDatasSet whose formula is not a system formula.
            if (e.colNum == 3)
            {
                JQGridCell jQGridCell = this.axJQGridView.GridData.GetCell(e.colNum, e.rowNum);
                if (this.errorDatasSet.ContainsKey(e.rowNum))
                {
                    CheckErrorData errorData = this.errorDatasSet[e.rowNum];
                    if (errorData != null && !FormulaDefine.IsSystemFormula(errorData.FmlId))
                    {
                        ErrorExplainWindow errorExplain = new ErrorExplainWindow();
                        errorExplain.TaskId = TaskId;
                        errorExplain.Period = Period;
                        errorExplain.AreaCode = AreaCode;
                        errorExplain.ErrorExplainInfo = errorData;

                        // The dialog is modal, and nothing changes unless it returns OK.
                        if (errorExplain.ShowDialog() == DialogResult.OK)
                        {
                            // The grid cells, stored data and export fragment are refreshed, and
                            // RefreshCheckErrorDataEvent is raised, only for rows that already had
                            // an explanation fragment.
                            if (rowIndexDict.ContainsKey(e.rowNum))
                            {
                                int index = rowIndexDict[e.rowNum];
                                jQGridCell.CellData = errorExplain.ErrorExplainInfo.ErrorExplain[4];
                                errorData = errorExplain.ErrorExplainInfo;
                                this.errorDatasSet[e.rowNum] = errorData;
                                listInfo[index] = this.SetHtml(errorData.ErrorExplain, errorData.Title, errorData.Expression, errorData.Description, errorData.ContextData);

                                jQGridCell = this.axJQGridView.GridData.GetCell(4, e.rowNum);
                                jQGridCell.CellData = errorData.ErrorExplain[0];
                                if (this.RefreshCheckErrorDataEvent != null)
                                {
                                    this.RefreshCheckErrorDataEvent(this._viewEnum, errorData);
                                }
                            }

                            // The source entry in Informations receives errorData.ErrorExplain,
                            // which is the dialog's result when the branch above ran and the row's
                            // stored data otherwise. An index outside the list yields null, and
                            // the entry is then skipped.
                            if (this.infosDict.ContainsKey(e.rowNum))
                            {
                                var tempIndex = infosDict[e.rowNum];
                                Information information = tempIndex < 0 || tempIndex >= this.Informations.Count ? null : this.Informations[tempIndex];
                                if (information != null && information.Data!=null && information.Data is CheckErrorData)
                                {
                                    CheckErrorData informationError = (CheckErrorData)information.Data;
                                    informationError.ErrorExplain = errorData.ErrorExplain;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 增加成员当前位置变量，解决双击联动指向问题
        /// </summary>
        System.Drawing.Point CurMousePos;
        private void axJQGridView_OnMouseDown(object sender, IJQGridViewEvents_OnMouseDownEvent e)
        {
            // Stored because the double-click event carries no coordinates; the double-click
            // handler reads them to find the clicked character.
            CurMousePos = new System.Drawing.Point(e.x, e.y);
        }

        /// <summary>
        /// 该数据在编辑期间出错时为当前编辑的数据链接出发跳转事件
        /// </summary>
        public event SendLocationByFieldHandler SendLocationByFieldEvent;

        private void axJQGridView_OnDblClick(object sender, EventArgs e)
        {
            // Character index under the last mouse-down position, within the current cell's text.
            int curcharpos = axJQGridView.GetCellTextIndex(axJQGridView.CurCol, axJQGridView.CurRow, CurMousePos.X, CurMousePos.Y);
            if (this.errorDatasSet.ContainsKey(this.axJQGridView.CurRow))
            {
                CheckErrorData checkErrorData = this.errorDatasSet[axJQGridView.CurRow];

                if (checkErrorData == null || FormulaDefine.IsSystemFormula(checkErrorData.FmlId)) return;

                // The last item of ErrorExplain is taken as the expression text to match. It must
                // occur inside Expression, or the user is warned and nothing is sent.
                string errorExpression = checkErrorData.ErrorExplain[checkErrorData.ErrorExplain.Count - 1];

                if (!checkErrorData.Expression.Contains(errorExpression))
                {
                    CommonMsgDlg.WarnDlg("获取审核公式出错，请重新尝试。");
                    return;
                }

                ///此处减1是特意设计的，（因为他要求点击表达式之前的不做匹配，点击之后的做一个字符的向前匹配）..。..。..。
                curcharpos = curcharpos - checkErrorData.Title.Length - "\n".Length - (checkErrorData.Expression.Length - errorExpression.Length);
                // The subtraction removes Title, its newline, and the part of Expression before
                // errorExpression, taking errorExpression to be the tail of Expression. Example:
                // Title "T1", Expression "A+B=C", errorExpression "B=C" and cell index 6 give 6 -
                // 2 - 1 - 2 = 1, which lies inside 1..3, so ErrorInfoCtrl gets position 0.
                if (curcharpos >= 1 && curcharpos <= errorExpression.Length)
                {
                    ErrorInfoCtrl errorInfoCtrl = new ErrorInfoCtrl(this.TaskId, checkErrorData.FormId, errorExpression, curcharpos - 1);
                    Dictionary<int, List<int>> dataLinks = errorInfoCtrl.GetDataLinks();
                    // A field link is sent only when ErrorInfoCtrl returns links and
                    // SendLocationByFieldEvent has a subscriber. Otherwise, and for clicks outside
                    // the expression, the handler falls through to SendLocation with the whole
                    // row's data.
                    if (dataLinks != null)
                    {
                        if (SendLocationByFieldEvent != null)
                        {
                            SendLocationByFieldEvent(dataLinks, checkErrorData);
                            // Focus goes back to the grid after the subscriber has run.
                            this.axJQGridView.Focus();
                            return;
                        }
                    }
                }

                if (this.SendLocation != null && this.errorDatasSet.ContainsKey(this.axJQGridView.CurRow))
                {
                    CheckErrorData infor = this.errorDatasSet[this.axJQGridView.CurRow]; ;
                    if (infor != null)
                    {
                        SendLocation(infor); this.axJQGridView.Focus();
                    }
                }
            }
        }

        void axJQGridView_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            // Selecting a cell runs the same lookups and expression check as a double-click, but
            // always sends the whole row through SendLocation.
            if (this.errorDatasSet.ContainsKey(this.axJQGridView.CurRow))
            {
                CheckErrorData checkErrorData = this.errorDatasSet[axJQGridView.CurRow];

                if (checkErrorData == null || FormulaDefine.IsSystemFormula(checkErrorData.FmlId)) return;

                String errorExpression = checkErrorData.ErrorExplain[checkErrorData.ErrorExplain.Count - 1];

                if (!checkErrorData.Expression.Contains(errorExpression))
                {
                    CommonMsgDlg.WarnDlg("获取审核公式出错，请重新尝试。");
                    return;
                }

                if (this.SendLocation != null && this.errorDatasSet.ContainsKey(this.axJQGridView.CurRow))
                {
                    CheckErrorData infor = this.errorDatasSet[this.axJQGridView.CurRow]; ;
                    if (infor != null)
                    {
                        SendLocation(infor); this.axJQGridView.Focus();
                    }
                }
    
            }
        }

        #endregion

        private void axJQGridView_SizeChanged(object sender, EventArgs e)
        {
            // Resizing recomputes only column 2, always with the 370 offset of the non-formula
            // layout.
            this.axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 370);
        }

        /// <summary>
        /// Applies an explanation changed elsewhere to every matching entry in Informations, shown
        /// or not, and updates the grid rows of the shown ones. Row numbers are recomputed by
        /// counting shown entries with the same filter RefreshCheckList uses, so they match the
        /// grid only while the check boxes and Informations are unchanged since the last fill.
        /// </summary>
        public void RefreshCheckErrorData(CheckErrorData checkErrorData)
        {
            // Starts at 1 and is incremented before use, so the first shown entry maps to row 2,
            // as in InitGridData. Example: if the second shown entry matches, tempi is 3 when its
            // cells are written.
            var tempi = 1;
            CheckResultOptionItem optionItem = new CheckResultOptionItem();
            optionItem.IsShowErrorType = this.tschkError.Checked;
            optionItem.IsShowWarningType = this.tschkWarning.Checked;
            optionItem.IsShowPromptType = this.tschkInfo.Checked;
            for (var i = 0; i < this.Informations.Count; i++)
            {
                var data = Informations[i].Data as CheckErrorData;

                    if (data != null)
                    {
                        bool isSameErrorData = this.IsSameErrorData(checkErrorData, data);
                        if (isSameErrorData)
                        {
                            data.ErrorExplain = checkErrorData.ErrorExplain;
                        }
                        var isShow = this.IsShowErrorData(data, optionItem);
                        if (isShow)
                        {
                            tempi += 1;
                            // Cells and fragments change only for rows that have an explanation
                            // fragment; unlike the dialog path, no RefreshCheckErrorDataEvent is
                            // raised here.
                            if (isSameErrorData && rowIndexDict.ContainsKey(tempi))
                            {
                                int index = rowIndexDict[tempi];
                                JQGridCell jQGridCell = this.axJQGridView.GridData.GetCell(3, tempi);
                                jQGridCell.CellData = checkErrorData.ErrorExplain[4];
                                // The row now refers to the passed object rather than to the entry
                                // in Informations.
                                errorDatasSet[tempi] = checkErrorData;
                                listInfo[index] = this.SetHtml(checkErrorData.ErrorExplain, checkErrorData.Title, checkErrorData.Expression, checkErrorData.Description, checkErrorData.ContextData);

                                jQGridCell = this.axJQGridView.GridData.GetCell(4, tempi);
                                jQGridCell.CellData = checkErrorData.ErrorExplain[0];
                            }
                        }
                    }
                }
        }

        private bool IsSameErrorData(CheckErrorData checkErrorData, CheckErrorData errorData)
        {
            // Two entries count as the same when their formula, form and group IDs, context data
            // and row key all agree; Equals is called on the first argument's ContextData and
            // RowKeyInfo.
            if (checkErrorData.FmlId == errorData.FmlId
                && checkErrorData.FormId == errorData.FormId
                && checkErrorData.GroupId == errorData.GroupId
                && checkErrorData.ContextData.Equals(errorData.ContextData)
                 && checkErrorData.RowKeyInfo.Equals(errorData.RowKeyInfo))
            {
                return true;
            }
            return false;
        }

        private void CheckOptionChanged(object sender, EventArgs e)
        {
            // Rebuilds the grid with the stored view type and captions. Informations was already
            // pruned to that type, so only the severity filter changes the result, and when
            // Informations is null or empty the early return leaves the form unchanged.
            this.SetInformationToWindow(this._viewEnum, this._checkKind);
        }
    }
}
