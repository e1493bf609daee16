/*
 * A dockable window that lists formula explanations in a grid and exports or prints them. The
 * caller fills Informations and then calls SetInformationToWindow. That method keeps only Forced
 * entries, writes one grid row per CheckErrorData, and stores a matching HTML fragment in
 * listInfo. The export and print handlers join those fragments into one HTML string and pass it to
 * the PDF, text or Excel converters. As a result, the files hold only what the last successful
 * fill produced.
 */
using CaltaFen.CommonControl;
using CaltaFen.Library.Imports.Pdf;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using JQGridViewControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace CaltaFen.ROL.Client.Query.InformationViewer
{
    public partial class FmlViewInformationViewer : DockContent
    {
        protected override void OnLoad(EventArgs e)
        {
            // The flags are OR-ed into the existing options so other bits stay set, and this runs
            // before base.OnLoad so they are in place when Load handlers run.
            this.axJQGridView.ActOptions |= (int)ActOptions.OP_USEKEY_FOR_MOVECELL;
            this.axJQGridView.ActOptions |= (int)ActOptions.OP_ROW_SIZEABLE_AUTOSIZE;
            base.OnLoad(e);
        }

        /// <summary>
        /// Holds one HTML fragment per displayed entry, in row order. It is created lazily on the
        /// first fill and cleared on every later fill.
        /// </summary>
        private List<string> listInfo;

        public List<InformationData> Informations { get; set; }

        public FmlViewInformationViewer()
        {
            InitializeComponent();

            // Keeps column 2 stretched to the control's width whenever the grid resizes, matching
            // the width set during filling.
            this.axJQGridView.SizeChanged += axJQGridView_SizeChanged;
        }

        private void axJQGridView_SizeChanged(object sender, EventArgs e)
        {
            // Column 2 gets the grid width minus 80, which leaves room for the 50-wide number
            // column and the hidden column 0; a 495-wide grid gives 415.
            this.axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 80);
        }

        #region 获取信息
        public void SetInformationToWindow()
        {
            // With nothing to show, it returns early and leaves the grid and listInfo unchanged.
            if (Informations == null || Informations.Count == 0)
            {
                return;
            }

            //进行筛选

            for (int i = Informations.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt never shifts an index still to be visited.
                // It removes entries from the caller's own list.
                if (!Informations[i].Forced)
                {
                    Informations.RemoveAt(i);
                }
            }
            if (Informations.Count == 0)
            {
                return;
            }

            if (listInfo == null)
            {
                listInfo = new List<string>();
            }
            listInfo.Clear();

            this.axJQGridView.BeginUpdate();
            try
            {
                // Three columns and Count+2 rows are created; column 0 and row 0 are then hidden,
                // row 1 is the header, and data fill rows 2 to Count+1. For example, two entries
                // give Reset(3, 4) and use rows 2 and 3.
                this.axJQGridView.GridData.Reset(3, Informations.Count + 2);
                this.axJQGridView.set_ColVisible(0, false);
                this.axJQGridView.set_RowVisible(0, false);

                JQGridCell gridCell = this.axJQGridView.GridData.GetCell(1, 1);
                gridCell.CellData = "序号";
                gridCell.SilverHead = true;
                gridCell.CanModify = false;
                gridCell.HorzAlign = TxCellTextAlign.AlignCenter;

                gridCell = this.axJQGridView.GridData.GetCell(2, 1);
                gridCell.CellData = "公式说明";
                gridCell.CanModify = false;
                gridCell.SilverHead = true;
                gridCell.HorzAlign = TxCellTextAlign.AlignCenter;

                // Freezes the header row and the number column so they stay visible while
                // scrolling.
                this.axJQGridView.LockHead(1, 1);

                this.axJQGridView.GridData.set_ColWidths(1, 50);
                this.axJQGridView.GridData.set_ColWidths(2, this.axJQGridView.Width - 80);

                for (int i = 0; i < Informations.Count; ++i)
                {
                    // An entry whose Data is not a CheckErrorData leaves its row blank and adds no
                    // fragment, so numbering and listInfo skip it.
                    CheckErrorData checkErrorData = Informations[i].Data as CheckErrorData;

                    if (checkErrorData != null)
                    {
                        // 序号
                        gridCell = this.axJQGridView.GridData.GetCell(1, i + 2);
                        gridCell.CellData = (i + 1).ToString();
                        gridCell.CanModify = false;
                        gridCell.HorzAlign = TxCellTextAlign.AlignCenter;
                        //解析报表包中InformationData.Data数据
                        string contextData = HttpUtility.HtmlDecode(checkErrorData.ContextData);
                        // 说明
                        gridCell = this.axJQGridView.GridData.GetCell(2, i + 2);
                        // The grid text includes the HTML-decoded ContextData, but the fragment
                        // built below does not, so exports and prints leave it out.
                        gridCell.CellData = checkErrorData.Title + "\n" + checkErrorData.Expression + "\n" + checkErrorData.Description + "\n" + contextData;
                        gridCell.CanModify = false;
                        gridCell.WrapLine = true;

                        this.listInfo.Add(SetHtml(checkErrorData.Title, checkErrorData.Expression, checkErrorData.Description));
                        // Row height follows the wrapped multi-line text in column 2.
                        this.axJQGridView.GridData.set_RowAutoSize(i + 2, true);
                    }
                }
                QueryGridEditor.SetGridBorderStyle(this.axJQGridView, TxCellEdgeStyle.Single, 0x808080);

            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }

        }

        /// <summary>
        /// Each part is HTML-encoded before being wrapped in a div, so markup characters in titles
        /// or expressions appear as literal text. A horizontal rule separates entries.
        /// </summary>
        private string SetHtml(string title, string expression, string description)
        {
            return "<div>" + HttpUtility.HtmlEncode(title)
                + "</div><div>" + HttpUtility.HtmlEncode(expression)
                + "</div><div>" + HttpUtility.HtmlEncode(description)
                + "</div><hr style=\"width: 100%;\">";
        }
        #endregion

        #region 导出
        private void tsbtnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog mySaveFileDialog = new SaveFileDialog();
            mySaveFileDialog.OverwritePrompt = true;
            mySaveFileDialog.FileName = "相关公式查看";
            mySaveFileDialog.Filter = "Adobe Acrobat Document(*.pdf)|*.pdf|文本文档(*.txt)|*.txt|Microsoft Office " +
                "Excel 文件(*.xls)|*.xls";
            if (mySaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The fragments are joined in grid order into one HTML document for every
                    // output format.
                    string str = string.Empty;
                    foreach (string item in this.listInfo)
                    {
                        str += item;
                    }
                    // FilterIndex is 1-based and follows the Filter order: 1 is PDF, 2 is text,
                    // and anything else is Excel.
                    if (mySaveFileDialog.FilterIndex == 1)
                    {
                        FileStream NewFileStream = new FileStream(mySaveFileDialog.FileName, FileMode.Create);
                        PdfGenerator.GeneratePdfFromHtml(new StringReader(str), NewFileStream);
                    }
                    else if (mySaveFileDialog.FilterIndex == 2)
                    {
                        str = ExportHtmlToText.ExportHtmlStringToText(str);
                        File.WriteAllText(mySaveFileDialog.FileName, str);
                    }
                    else
                    {
                        // The Excel path also goes through plain text first, so the workbook
                        // receives the same text as the .txt export.
                        str = ExportHtmlToText.ExportHtmlStringToText(str);
                        ExportToExcel.ExportExcel(str, mySaveFileDialog.FileName);
                    }

                    if (CommonMsgDlg.YesNoDlg("导出成功，是否打开文件？") == DialogResult.Yes)
                    {
                        Process.Start(mySaveFileDialog.FileName);
                    }
                }
                catch (Exception ee)
                {
                    CommonMsgDlg.WarnDlg(ee.Message);
                }
            }
        }
        #endregion

        #region 打印
        private void tsbtnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // The PDF goes into the temp folder under a freshly generated name. Any file
                // already at that path is deleted first.
                string fileName = com.miletra.util.OrderGenerator.NewStringOrder() + ".pdf";
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileName);
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                string str = "";
                foreach (string item in this.listInfo)
                {
                    str += item;
                }
                FileStream NewFileStream = new FileStream(path, FileMode.Create);
                // This uses the print-oriented generator rather than GeneratePdfFromHtml, then
                // hands the finished file to Process.Start.
                PdfGenerator.GeneratePdfPrintFormHtml(new StringReader(str), NewFileStream);
                CommonMsgDlg.MsgDlg("操作成功。");
                Process.Start(path);
            }
            catch (Exception ee)
            {
                CommonMsgDlg.WarnDlg(ee.Message);
            }
        }
        #endregion
    }
}
