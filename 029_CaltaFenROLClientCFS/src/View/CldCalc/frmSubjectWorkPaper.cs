/*
 * Hosts a grid under a toolbar with export and close buttons; loading the form runs
 * ShowSubjectWorkPaperInfo, which logs in to the manual-calculation web service with the
 * credentials and URL held by ManualCalcServiceNew. Export uses the designer's sfdExport dialog,
 * whose filter lists Excel first and text second, and picks the Excel or text path from the chosen
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.Library.UIClient.TreeControlEx;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class frmSubjectWorkPaper : Form
    {
        public frmSubjectWorkPaper()
        {
            InitializeComponent();
        }

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataAreaId { get; set; }

        public string CldCompanyId { get; set; }

        public List<CldCompanyModel> JoinCldCompany { get; set; }

        public int CldSysId { get; set; }

        public string SubjectCode { get; set; }

        public int CompVersionId { get; set; }

        private void btnShutDown_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }
        /// <summary>
        /// 描述：获取科目工作底稿信息
        /// </summary>
        private void ShowSubjectWorkPaperInfo()
        {
            ManualCalcServiceNew.Login(ManualCalcServiceNew.UserName, ManualCalcServiceNew.Password, ManualCalcServiceNew.WebServiceUrl);
        }

        private void frmSubjectWorkPaper_Load(object sender, EventArgs e)
        {
            ShowSubjectWorkPaperInfo();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (sfdExport.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(sfdExport.FileName))
                {
                    // FilterIndex is 1-based into the split filter string, so choice 1 reads
                    // "*.xls" and choice 2 reads "*.txt", and only the latter takes the text path.
                    string[] _filters = this.sfdExport.Filter.Split('|');
                    // The Excel path appends .xls unless the name already ends with it, compared
                    // case-insensitively.
                    if (!_filters[sfdExport.FilterIndex].ToLower().Contains("txt"))
                        this.jqgvSubjectWorkPaper.CallExportToExcel(sfdExport.FileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? sfdExport.FileName : sfdExport.FileName + ".xls");
                    else
                        this.jqgvSubjectWorkPaper.CallExportToText();
                }
                else
                {
                    // Reached only when the dialog returns OK with an empty file name.
                    MessageBox.Show("请输入导出的文件名", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
