/*
 * Hosts a form selector inside a guide panel and, when OK is clicked, passes the chosen form keys
 * and the caller's entity keys to a modal options dialog. Callers set TaskId and EntityKeyData
 * before the control loads, then read FormSelectResult, IsCancle and LogInfo afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.JavaLib;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.Nep;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.FmlRun.CS;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.PickUp
{
    public partial class PickUpGuide : UIControl
    {
        /// <summary>
        /// Keys of the chosen forms, rebuilt as strings on each accepted OK click; it stays null
        /// until then.
        /// </summary>
        public List<string> FormSelectResult;
        public List<string> EntityKeyData;
        public int TaskId;
        public string LogInfo;

        public bool IsCancle { get; set; }
        ReportSelector formSelect = new ReportSelector();
        PickUpOption pickUpOption = new PickUpOption();
        public PickUpGuide()
        {
            InitializeComponent();
        }

        private void PickUpGuide_Load(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = btnOk;
                ParentForm.CancelButton = btnCancle;
            }
            // TaskId is copied into the selector only here, so it must be set before the control
            // loads.
            formSelect.TaskId = TaskId;
            formSelect.GroupId = -1;
            // Only Common and Record forms are enabled in the filter; the other three types are
            // listed as false.
            var dc = new Dictionary<CaltaFen.ROL.Definitions.FormType, bool>();
            dc.Add(CaltaFen.ROL.Definitions.FormType.Common, true);
            dc.Add(CaltaFen.ROL.Definitions.FormType.Record, true);
            dc.Add(CaltaFen.ROL.Definitions.FormType.OneToOne, false);
            dc.Add(CaltaFen.ROL.Definitions.FormType.CommonSub, false);
            dc.Add(CaltaFen.ROL.Definitions.FormType.Facet, false);
            formSelect.FormFilter = new FormSelectFilter(dc, CaltaFen.ROL.DataAccess.AuthorityOptions.View, false);
            formSelect.Dock = DockStyle.Fill;
            grpGuide.Controls.Add(formSelect);
        }


        private void btnOk_Click(object sender, EventArgs e)
        {
            if (formSelect.FormSelectResult == null || formSelect.FormSelectResult.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请选择表单。");
                return;
            }
            // The list is cleared rather than replaced, so a reference a caller already holds sees
            // the new keys.
            if (this.FormSelectResult == null)
            {
                this.FormSelectResult = new List<string>();
            }
            FormSelectResult.Clear();
            foreach(var item in formSelect.FormSelectResult)
            {
                FormSelectResult.Add(item.Key.ToString());
            }
            
            pickUpOption.FormSelectResult = FormSelectResult;
            pickUpOption.EntityKeys = EntityKeyData;
            this.OpenModalForm(pickUpOption, "提示", FormBorderStyle.FixedSingle);
            // IsCancle is read back from the options dialog after it has been shown.
            IsCancle = pickUpOption.IsCancle;
            if (ParentForm != null)
            {
                // LogInfo is copied only when a parent form exists; otherwise it keeps its
                // previous value.
                ParentForm.DialogResult = DialogResult.OK;
                LogInfo = pickUpOption.LogInfo;
            }
                
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.FormClose();
        }
    }
}
