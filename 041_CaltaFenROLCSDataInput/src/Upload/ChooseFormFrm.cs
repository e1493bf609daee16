/*
 * Hosts a report selector inside a dialog and turns the user's choice into an array of selected
 * forms plus a count label. The public properties must be set before the form loads, because the
 * Load handler copies them into the selector once. The OK button reads the selector's result and
 * closes the dialog only when something was chosen. The Cancel button closes it through its
 * designer-set dialog result.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.FmlRun.CS;


namespace CaltaFen.ROL.CS.DataInput.Upload
{
    public partial class ChooseFormFrm : Form
    {
        ReportSelector _reportSelector;

        public ListBoxFormItem[] SelectedForms { get; set; }
        public string FormsCount { get; set; }
        public string CallFormChooseTitle { get; set; }
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public string EntityKey { get; set; }
        public string OperateType { get; set; }

        public ChooseFormFrm()
        {
            InitializeComponent();
        }

        private void ChooseFormFrm_Load(object sender, EventArgs e)
        {
            // The selector is built here rather than in the constructor, so it picks up property
            // values the caller set after construction.
            _reportSelector = new ReportSelector();
            _reportSelector.Dock = DockStyle.Fill;          
            _reportSelector.CallFormChooseTitle=CallFormChooseTitle;
            _reportSelector.TaskId = TaskId;
            _reportSelector.Period = Period;
            _reportSelector.DataAreaCode = DataAreaCode;
            _reportSelector.EntityKey = EntityKey;
            _reportSelector.OperateType = OperateType;
            P_Center.Controls.Add(_reportSelector);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With a null or empty result nothing is assigned and DialogResult stays unset, so the
            // dialog stays open.
            if (_reportSelector.FormSelectResult!=null && _reportSelector.FormSelectResult.Count>0)
            {
                FormsCount = _reportSelector.FormSelectResult.Count + "个";
                SelectedForms = new ListBoxFormItem[_reportSelector.FormSelectResult.Count];
                for (int i = 0; i <  _reportSelector.FormSelectResult.Count; i++)
                {
                    // Items are copied in the result's enumeration order. For example, with three
                    // entries FormsCount becomes "3个" and SelectedForms has length 3.
                    SelectedForms[i] =  _reportSelector.FormSelectResult.ElementAt(i).Value;
                }                
                DialogResult = DialogResult.OK;
            }
        }
    }
}
