/*
 * A two-page wizard dialog. The constructor opens on the settings page. Next validates those
 * settings, hands the chosen task to the form selector, reloads it and switches pages; Prev only
 * switches back. Import copies the results of both pages into this form's own properties, clears
 * the result fields, runs the model action synchronously and closes with OK. These properties are
 * bound by the same names to the model's items, which is how the action reads the inputs and
 * writes back the log. ShowFormSelector alone decides which page and which buttons are usable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.ImportFromExcel
{
    /// <summary>
    /// Second step of the Excel import, after FileUpload has put the files into FolderName: first
    /// ConfigureDlg (task, period, data area, unit of each file, append mode), then
    /// ImportFormSelector (forms of the task to import); Import runs ModelNImportFromExcel.Submit
    /// and leaves its log in AlertMessage, HasError and ErrorMessage for ImportExcelLogForm.
    /// </summary>
    public class ImportFromExcelForm : CaltaFen.ROL.UI.Window.UIForm
    {
        /// <summary>
        /// Owns providerSource1 and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private ConfigureDlg configureDlg;
        private ImportFormSelector importFormSelector;
        private Panel pnlButtons;
        private Button btnSelectAll;
        private Button btnDeselect;
        private Button btnPrev;
        private Button btnNext;
        private Button btnImport;
        private Button btnCancel;
        private ProviderSource providerSource1;

        public ImportFromExcelForm(string folderName)
        {
            this.InitializeComponent();
            this.FolderName = folderName;
            // ConfigureDlg lists the files of this folder when it loads.
            this.configureDlg.FolderName = folderName;
            // Starts on the settings page, with Import disabled until Next succeeds.
            this.ShowFormSelector(false);
        }

        public string FolderName { get; set; }
        public TaskInfoItem TaskInfo { get; set; }
        public bool IsAppendMode { get; set; }
        public List<KeyValue> EntityKeyData { get; set; }
        public HashSet<int> SelectedForms { get; set; }
        public bool HasError { get; set; }
        public List<string> AlertMessage { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// When show is true, the selector page is displayed along with its select and invert
        /// buttons, and Prev and Import are enabled while Next is disabled; when false, the
        /// opposite. Import is therefore only reachable after a successful Next.
        /// </summary>
        private void ShowFormSelector(bool show)
        {
            this.configureDlg.Visible = !show;
            this.importFormSelector.Visible = show;
            this.btnSelectAll.Visible = show;
            this.btnDeselect.Visible = show;
            this.btnPrev.Enabled = show;
            this.btnNext.Enabled = !show;
            this.btnImport.Enabled = show;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // SubmitBasicSetting warns and returns false while a setting or a file's unit is missing.
            if (!this.configureDlg.SubmitBasicSetting())
            {
                return;
            }
            // The task chosen on the first page is passed in before ReloadForms. Going back,
            // changing the task and pressing Next again therefore reloads the forms for the new
            // task.
            this.importFormSelector.TaskId = this.configureDlg.TaskId;
            this.importFormSelector.ReloadForms();
            this.ShowFormSelector(true);
        }

        /// <summary>
        /// Only switches pages; nothing entered on either page is cleared.
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            this.ShowFormSelector(false);
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            this.importFormSelector.AllSelect(true);
        }

        private void btnDeselect_Click(object sender, EventArgs e)
        {
            this.importFormSelector.Deselect();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            // The selector's Submit runs before its SelectedForms is read below.
            this.importFormSelector.Submit();
            this.TaskInfo = this.configureDlg.TaskInfo;
            this.EntityKeyData = this.configureDlg.EntityKeyData;
            this.IsAppendMode = this.configureDlg.IsAppendMode;
            this.SelectedForms = this.importFormSelector.SelectedForms;
            // Reset before the submit, so only this import's log is shown.
            this.HasError = false;
            this.AlertMessage = new List<string>();
            this.ErrorMessage = string.Empty;
            // The model action runs synchronously on the UI thread, with the wait cursor shown for
            // its duration.
            Cursor.Current = Cursors.WaitCursor;
            this.Action("ModelNImportFromExcel.Submit");
            Cursor.Current = Cursors.Default;
            // The dialog closes with OK even when the action set HasError; the caller must check
            // HasError, AlertMessage and ErrorMessage.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every name in the members array is bound to the property of the same name on this form.
        /// ModelNImportFromExcel therefore exchanges exactly those eight values with the form, and
        /// CanSetNull is turned off on the provider.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            string[] members = new string[] { "FolderName", "TaskInfo", "IsAppendMode", "EntityKeyData", "SelectedForms", "HasError", "AlertMessage", "ErrorMessage" };
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.configureDlg = new ConfigureDlg();
            this.importFormSelector = new ImportFormSelector();
            this.pnlButtons = new Panel();
            this.btnSelectAll = new Button();
            this.btnDeselect = new Button();
            this.btnPrev = new Button();
            this.btnNext = new Button();
            this.btnImport = new Button();
            this.btnCancel = new Button();
            this.pnlButtons.SuspendLayout();
            base.SuspendLayout();
            foreach (string member in members)
            {
                CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
                propertyBinding.Control = this;
                propertyBinding.Member = member;
                propertyBinding.Name = member;
                this.providerSource1.Bindings.Add(propertyBinding);
            }
            this.providerSource1.CanSetNull = false;
            this.configureDlg.Dock = DockStyle.Fill;
            this.configureDlg.Name = "configureDlg";
            this.importFormSelector.Dock = DockStyle.Fill;
            this.importFormSelector.Name = "importFormSelector";
            this.pnlButtons.Controls.Add(this.btnSelectAll);
            this.pnlButtons.Controls.Add(this.btnDeselect);
            this.pnlButtons.Controls.Add(this.btnPrev);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnImport);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(560, 40);
            this.btnSelectAll.Location = new Point(12, 9);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new Size(63, 23);
            this.btnSelectAll.Text = "全选";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += this.btnSelectAll_Click;
            this.btnDeselect.Location = new Point(81, 9);
            this.btnDeselect.Name = "btnDeselect";
            this.btnDeselect.Size = new Size(63, 23);
            this.btnDeselect.Text = "反选";
            this.btnDeselect.UseVisualStyleBackColor = true;
            this.btnDeselect.Click += this.btnDeselect_Click;
            this.btnPrev.Location = new Point(230, 9);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(75, 23);
            this.btnPrev.Text = "上一步(&P)";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += this.btnPrev_Click;
            this.btnNext.Location = new Point(311, 9);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.Text = "下一步(&N)";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += this.btnNext_Click;
            this.btnImport.Location = new Point(392, 9);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(75, 23);
            this.btnImport.Text = "导入(&I)";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += this.btnImport_Click;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(473, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.btnCancel_Click;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(560, 420);
            base.Controls.Add(this.configureDlg);
            base.Controls.Add(this.importFormSelector);
            base.Controls.Add(this.pnlButtons);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTImportFromExcel";
            modelDefine.Name = "ModelNImportFromExcel";
            modelDefine.Provider = this.providerSource1;
            // value chosen here: provider name after the pattern of FileUpload's "UI.CS.FileUpload.Provider"
            modelDefine.ProviderType = "UI.CS.ImportFromExcel.Provider";
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Default;
            base.Models.Add(modelDefine);
            base.Name = "ImportFromExcelForm";
            this.Text = "Excel导入";
            this.pnlButtons.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
