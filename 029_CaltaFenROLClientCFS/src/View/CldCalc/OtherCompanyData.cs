/*
 * Shows a grid of transactions between the own unit and its counterpart units, as returned by the
 * manual-calculation web service for the form, entity, task, period and data area set on the
 * properties. Loading the form calls ShowOtherCompanyData, which sets the tab caption and runs
 * LoadOtherData. LoadOtherData logs in, fetches a DataTable, lays out a four-column grid with one
 * header row, and fills one grid row per table row. Column widths are recomputed on every grid
 * resize, so the description column takes whatever width is left. The toolbar exports the grid to
 * an Excel or text file, or closes the form.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;


using JQGridViewControl;
using CaltaFen.ROL.Client.CFS.Task.Web_References;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class OtherCompanyData : Form
    {
        public OtherCompanyData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used as the tab page caption. Set this and the other properties before the form is
        /// shown, because Load reads them.
        /// </summary>
        public string FormTitle { get; set; }

        public int FormId { get; set; }

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string EntityId { get; set; }

        public string DataAreaCode { get; set; }

        /// <summary>
        /// Public entry that Load also calls; calling it again rebuilds the grid from a fresh
        /// service query.
        /// </summary>
        public void ShowOtherCompanyData()
        {
            tcForm.TabPages[0].Text = FormTitle;
            LoadOtherData();
        }

        private void LoadOtherData()
        {
            // A failed login skips the query, shows the expiry message and closes the form.
            if (ManualCalcServiceNew.Login(ManualCalcServiceNew.UserName, ManualCalcServiceNew.Password, ManualCalcServiceNew.WebServiceUrl))
            {
                //列表显示即时数据
                DataTable otherData = ManualCalcServiceNew.GetOtherCompanyData(FormId, EntityId, TaskId, Period, DataAreaCode);
                // Row 0 and column 0 are hidden below, row 1 holds the headers and data starts at
                // row 2, so with no data the grid keeps just these two rows. GetCell takes the
                // column first, then the row.
                this.jqgvOtherData.GridData.RowCount = 2;
                this.jqgvOtherData.GridData.ColCount = 5;
                this.jqgvOtherData.GridData.GetCell(1, 1).CellData = "本方单位";
                this.jqgvOtherData.GridData.GetCell(2, 1).CellData = "对方单位";
                this.jqgvOtherData.GridData.GetCell(3, 1).CellData = "交易金额";
                this.jqgvOtherData.GridData.GetCell(4, 1).CellData = "描述";
                // Clearing and then setting bit 11 leaves it set whatever it was before; bit 8 is
                // then cleared.
                this.jqgvOtherData.ActOptions &= ~(1 << 11);
                this.jqgvOtherData.ActOptions |= (1 << 11); //不能修改
                this.jqgvOtherData.ActOptions &= ~(1 << 8);
                SetJQGridColumnWidth();
                this.jqgvOtherData.set_ColVisible(0, false);
                this.jqgvOtherData.set_RowVisible(0, false);
                // A null or empty result leaves the header-only grid.
                if (otherData != null && otherData.Rows.Count > 0)
                {
                    // The two extra rows cover hidden row 0 and header row 1: 3 table rows give
                    // RowCount 5, filled at rows 2 to 4.
                    this.jqgvOtherData.GridData.RowCount = otherData.Rows.Count + 2;
                    this.jqgvOtherData.GridData.ColCount = 5;
                    this.jqgvOtherData.HeadRowCount = 1;
                    this.jqgvOtherData.BeginUpdate();
                    #region
                    for (int i = 0; i < otherData.Rows.Count; i++)
                    {
                        // Unit cells join name and code with '|', so name A and code 01 show as
                        // "A|01".
                        this.jqgvOtherData.GridData.GetCell(1, i + 2).CellData = otherData.Rows[i]["SRCCOMPNAME"].ToString() + "|" + otherData.Rows[i]["CCCT_SRCCOMP"].ToString();
                        this.jqgvOtherData.GridData.GetCell(2, i + 2).CellData = otherData.Rows[i]["DSTCOMPNAME"].ToString() + "|" + otherData.Rows[i]["CCCT_DSTCOMP"].ToString();
                        this.jqgvOtherData.GridData.GetCell(3, i + 2).CellData = otherData.Rows[i]["CCCT_MONEY"].ToString();
                        // The amount cell becomes a currency cell showing two decimals with
                        // thousands separators.
                        this.jqgvOtherData.GridData.GetCell(3, i + 2).DataType = TxCellDataType.CellCurrency;
                        JQGridCurrencyCell currencyCell = this.jqgvOtherData.GridData.GetCell(3, i + 2).ConvertToCurrency();
                        currencyCell.Decimal = 2;
                        currencyCell.Precision = 2;
                        currencyCell.ChineseNumber = false;
                        currencyCell.IsPercent = false;
                        currencyCell.ThoundsMark = true;
                        // DBNull and empty descriptions both become an empty string.
                        this.jqgvOtherData.GridData.GetCell(4, i + 2).CellData = otherData.Rows[i]["CCCT_DESC"] != DBNull.Value && otherData.Rows[i]["CCCT_DESC"].ToString() != "" ? otherData.Rows[i]["CCCT_DESC"].ToString() : "";
                    }
                    #endregion
                    this.jqgvOtherData.EndUpdate();
                }
                // Marks row 1 from column 1 to the last column as header cells; with 5 columns
                // that is columns 1 to 4.
                this.jqgvOtherData.GridData.GetCells(1, 1, this.jqgvOtherData.ColCount - 1, 1).SilverHead = true;
            }
            else
            {
                MessageBox.Show("当前用户登录已过期，请重新登录", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.FindForm().Close();
            }
        }

        private void btnShutDown_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }

        private void OtherCompanyData_Load(object sender, EventArgs e)
        {
            ShowOtherCompanyData();
        }

        /// <summary>
        /// Fixed widths 240, 240 and 150 plus a 30-pixel margin leave the rest to the description
        /// column: a 773-wide grid gives 773 − 660 = 113.
        /// </summary>
        private void SetJQGridColumnWidth()
        {
            this.jqgvOtherData.GridData.set_ColWidths(1, 240);    //本方单位
            this.jqgvOtherData.GridData.set_ColWidths(2, 240);      //对方单位
            this.jqgvOtherData.GridData.set_ColWidths(3, 150);           //交易金额
            this.jqgvOtherData.GridData.set_ColWidths(4, this.jqgvOtherData.Width - 240 - 240 - 150 - 30);   //描述
        }

        /// <summary>
        /// Keeps the description column matched to the grid width after each resize.
        /// </summary>
        private void jqgvOtherData_Resize(object sender, EventArgs e)
        {
            SetJQGridColumnWidth();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Excel 文件|*.xls|Txt文件|*.txt";

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                string exportFileName = saveDialog.FileName;
                if (!string.IsNullOrEmpty(exportFileName))
                {
                    // The filter splits into four parts, alternating name and pattern. FilterIndex
                    // is 1-based, so choice 1 reads "*.xls" and choice 2 reads "*.txt". Only the
                    // second choice goes to the text export.
                    string[] _filters = saveDialog.Filter.Split('|');
                    if (!_filters[saveDialog.FilterIndex].ToLower().Contains("txt"))
                    {
                        try
                        {
                            // Appends .xls unless the name already ends with it in any case. Any
                            // existing file of that name is then deleted before the export writes.
                            string fileName = exportFileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? exportFileName : exportFileName + ".xls";
                            if (System.IO.File.Exists(fileName))
                            {
                                System.IO.File.Delete(fileName);
                            }
                            jqgvOtherData.CallExportToExcel(fileName);
                            MessageBox.Show("数据导出成功！", "完成提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            // Errors from deleting or exporting are shown with the exception
                            // message instead of propagating.
                            MessageBox.Show("抱歉，数据导出失败，请与客服人员联系！\r\n失败原因:" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                        this.jqgvOtherData.CallExportToText();
                }
                else
                {
                    MessageBox.Show("请输入导出的文件名", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
