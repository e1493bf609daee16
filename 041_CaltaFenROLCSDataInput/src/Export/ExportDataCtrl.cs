/*
 * Lets the user choose an export format and two options, then obtains the exported bytes through
 * the model action and writes them to a file the user picks. The public properties are bound to
 * the ModelNExportData model, so btnOk_Click sets FileType, IsExportBackColor and
 * IsExportPrintLabel before calling Submit, and reads ExportData, FileName and AlertMessage
 * afterwards. The combo box items and the switch in btnOk_Click use the same display-text
 * constants, so the two must change together.
 */
using System;


using System.Windows.Forms;
using System.Diagnostics;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.CS.DataInput.Export
{
    /// <summary>
    /// 导出表格数据
    /// </summary>
    public partial class ExportDataCtrl : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// Each display text is paired with a short code: the text is what the combo box shows, and
        /// the code is what FileType carries into the submit action.
        /// </summary>
        const string Excel2003FileType = "Excel 97-2003(*.xls)";
        const string Excel2003 = "Excel2003";
        const string ExcelFileType = "Excel(*.xlsx)";
        const string Excel = "Excel";

        const string PdfFileType = "Pdf(*.pdf)";
        const string Pdf = "Pdf";

        public string FileType { get; set; }
        public bool IsExportBackColor { get; set; }
        public bool IsExportPrintLabel { get; set; }
        public string FileName { get; set; }
        public byte[] ExportData { get; set; }
        public string AlertMessage { get; set; }

        public ExportDataCtrl()
        {
            InitializeComponent();
            InitFileType();
        }

        void InitFileType()
        {
            cmbFileType.Items.Add(Excel2003FileType);
            cmbFileType.Items.Add(ExcelFileType);
            cmbFileType.Items.Add(PdfFileType);
            cmbFileType.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {

            string filter = string.Empty;
            // Any item other than the Pdf and xlsx texts falls to the default, so "Excel(*.xlsx)"
            // gives FileType "Excel" with an *.xlsx filter, while the first item gives "Excel2003"
            // with *.xls.
            switch (cmbFileType.SelectedItem.ToString())
            {
                case PdfFileType:
                    FileType = Pdf;
                    filter = "Acrobat Adobe Document(*.pdf)|*.pdf";
                    break;
                case ExcelFileType:
                    FileType = Excel;
                    filter = "Excel 工作簿(*.xlsx)|*.xlsx";
                    break;
                default:
                    FileType = Excel2003;
                    filter = "Excel 97-2003 工作簿(*.xls)|*.xls";
                    break;
            }
            IsExportBackColor = chkBackColor.Checked;
            IsExportPrintLabel = chkExportPrintLabel.Checked;
            this.Action("ModelNExportData.Submit");
            // A null or empty result shows AlertMessage, or the default text when AlertMessage is
            // null; either way the control then closes.
            if (ExportData != null && ExportData.Length > 0)
            {
                SaveFileDialog save = new SaveFileDialog();
                save.FileName = FileName;
                save.Filter = filter;
                Application.DoEvents();
                if (save.ShowDialog(this.ParentForm) == System.Windows.Forms.DialogResult.OK)
                {

                    try
                    {
                        System.IO.File.WriteAllBytes(save.FileName, ExportData);
                        DialogResult result = CommonMsgDlg.YesNoDlg("导出成功，是否打开文件？");
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            Process.Start(save.FileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonMsgDlg.MsgDlg(ex.Message);
                    }
                }
            }
            else
            {
                CommonMsgDlg.MsgDlg(AlertMessage??"获取导出数据失败，请与管理员联系。");
            }
            // Reached on every path, including a cancelled save dialog or a write error.
            this.FormClose();
        }
        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.FormClose();
        }

        private void ExportDataCtrl_Load(object sender, EventArgs e)
        {
            cmbFileType.SelectedIndex = 0;
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = btnOk;
                ParentForm.CancelButton = btnCancle;
            }
           
        }
    }
}
