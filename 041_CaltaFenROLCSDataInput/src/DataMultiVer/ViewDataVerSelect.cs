/*
 * Lets the user pick stored data versions from a grid: one version to view, or two or more to
 * compare when IsCompare is set. On load the control runs an init action on its ModelNDataMultiVer
 * model. It then builds a grid with a hidden row and column, a header row and one row per ItemList
 * entry. The cell-edit handler limits single-version mode to one checked row, and in compare mode
 * lets the header checkbox check or clear every row. OK turns the checked rows into a VersionId
 * string, runs the matching model action and closes the parent form with OK.
 */
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.DataMultiVer {
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    public class ViewDataVerSelect : UIControl {

        private IContainer components;
        private Label label1;
        private TextBox txtEntityName;
        private Panel panel1;
        private Panel panel2;
        private Button btnCancel;
        private Button btnOK;
        private Panel panel3;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private ProviderSource providerSource1;

        public ViewDataVerSelect() {
            InitializeComponent();
        }

        /// <summary>
        /// Picks between single-version viewing and multi-version comparison. OnLoad, the edit
        /// handler and OK all read it, so it must be set before the control loads.
        /// </summary>
        public bool IsCompare { get; set; }

        public string EntityName { get; set; }

        public int TaskId { get; set; }
        
        public string DataAreaCode { get; set; }
        
        public com.miletra.expression.common.NameValueSet MasterKeys { get; set; }

        /// <summary>
        /// Supplies the grid rows in list order. OK maps a checked row back to an item by comparing
        /// VersionName, so names are what tie a row to a version.
        /// </summary>
        public List<DataVersionListItem> ItemList { get; set; }

        /// <summary>
        /// 用于存储Window端调用后台方法执行完毕后的版本ID
        /// </summary>
        public string VersionId { get; set; }

        public int FormId { get; set; }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // The action runs before EntityName and ItemList are read below, so any values the
            // model writes back to them through the bindings are used.
            if (!this.IsCompare) {
                Action("ModelNDataMultiVer.ViewDataVerSelectInit");
            } else {
                Action("ModelNDataMultiVer.CompareDataVerSelectInit");
            }

            txtEntityName.Text = this.EntityName;

            //初始化表格
            axJQGridView1.BeginUpdate();
            try {
                // Cells are addressed as (column, row). The grid starts with four columns and two
                // rows: column 0 and row 0 are hidden, row 1 is the header, and columns 1 to 3
                // hold the checkbox, version name and version time.
                axJQGridView1.GridData.Reset(4, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
              
                // The header checkbox cell is an editable bool only in compare mode, where it acts
                // as select-all. Otherwise it is a blank cell that cannot be edited.
                JQGridViewControl.IJQGridCell cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = "";
                cell.CanInput = false;
                if (IsCompare) {
                    cell.DataType = JQGridViewControl.TxCellDataType.cdtBool;
                }
                cell.CanInput = IsCompare;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cta_Center;

                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = "版本名称";
                cell.CanInput = false;
                cell.CanSelect = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cta_Center;

                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = "版本时间";
                cell.CanInput = false;
                cell.CanSelect = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cta_Center;

                axJQGridView1.GridData.set_ColWidths(1, 30);
                axJQGridView1.GridData.set_ColWidths(2, 140);
                axJQGridView1.GridData.set_ColWidths(3, 200);

                if (this.ItemList != null && this.ItemList.Count > 0) {
                    // Data rows start at row 2, so item i lands in row i + 2; with three items
                    // they fill rows 2, 3 and 4.
                    axJQGridView1.GridData.InsertMultiRow(2, ItemList.Count);

                    for (int i = 0; i < ItemList.Count; i++) {
                        DataVersionListItem item = ItemList.ElementAt(i);

                        axJQGridView1.GridData.GetCell(1, i + 2).DataType = JQGridViewControl.TxCellDataType.cdtBool;

                        axJQGridView1.GridData.set_CellData(2, i + 2, item.VersionName);
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.VersionTime);
                    }
                }

                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
            } finally { axJQGridView1.EndUpdate(); }
        }

        /// <summary>
        /// Handles cell edits. In single mode, checking a column-1 box clears every other data row,
        /// giving radio-button behaviour; unchecking changes nothing else. In compare mode only the
        /// header cell (1,1) counts, and its new state is copied to every data row.
        /// </summary>
        private void axJQGridView1_OnSetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEvent e) {
            //设置单选
            if (!this.IsCompare && e.colNum == 1) {
                if (axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.mcsChecked) {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++) {
                        if (i != e.rowNum) {
                            JQGridViewControl.JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                            cell.state = JQGridViewControl.TControlCellStatus.mcsUnchecked;
                        }
                    }
                }
            }
            //全选
            if (this.IsCompare && e.colNum == 1 && e.rowNum == 1) {
                if (axJQGridView1.GridData.GetCell(1, 1).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.mcsChecked) {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++) {
                        JQGridViewControl.JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        cell.state = JQGridViewControl.TControlCellStatus.mcsChecked;
                    }
                } else {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++) {
                        JQGridViewControl.JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        cell.state = JQGridViewControl.TControlCellStatus.mcsUnchecked;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e) {
            bool IsSelect = false;
            //记录选中的个数
            int num = 0;
            if (!this.IsCompare) {
                // Loops start at row 2 to skip the hidden row and the header row.
                for (int i = 2; i < axJQGridView1.GridData.RowCount; i++) {
                    JQGridViewControl.JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                    if (cell.state == JQGridViewControl.TControlCellStatus.mcsChecked) {
                        IsSelect = true;
                        string versionName = axJQGridView1.GridData.GetCell(2, i).CellData;
                        foreach (var item in ItemList) {
                            if (item.VersionName == versionName) {
                                // Each matching item overwrites VersionId with "-10000," plus its
                                // Gid, runs InitGridData and sets the parent result to OK.
                                // Duplicate names repeat this, and the last match decides
                                // VersionId.
                                this.VersionId = "-10000," + item.Gid;
                                Action("ModelNDataMultiVer.InitGridData");
                                this.ParentForm.DialogResult = DialogResult.OK;
                            }
                        }
                    }
                }

                // With no checked row, the dialog stays open after the warning.
                if (!IsSelect) {
                    CommonMsgDlg.WarnDlg("请选择查看的数据版本！");
                    return;
                }
            } else {
                // Gids are appended with a trailing comma. For example, checked rows with Gids 7
                // and 9 give "7,9,", which the trim below turns into "7,9".
                this.VersionId = string.Empty;
                for (int i = 2; i < axJQGridView1.GridData.RowCount; i++) {
                    JQGridViewControl.JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                    if (cell.state == JQGridViewControl.TControlCellStatus.mcsChecked) {
                        num++;
                        string versionName = axJQGridView1.GridData.GetCell(2, i).CellData;
                        foreach (var item in ItemList) {
                            if (item.VersionName == versionName) {
                                this.VersionId = this.VersionId + item.Gid + ",";
                            }
                        }
                    }
                }

                // num counts checked rows, not matched items; fewer than two leaves the dialog
                // open.
                if (num < 2) {
                    CommonMsgDlg.WarnDlg("请至少选择两个数据版本进行比较！");
                    return;
                }
                VersionId = VersionId.Substring(0, VersionId.LastIndexOf(","));

                // VersionId is set before this action runs, so the model can read it through its
                // binding.
                Action("ModelNDataMultiVer.InitCompareGridData");
                this.ParentForm.DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each PropertyBinding exposes one public property of this control, under the same name,
        /// to providerSource1. providerSource1 is the provider of the model named
        /// ModelNDataMultiVer, and that name is the prefix used in every Action call.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            PropertyBinding taskIdBinding = new PropertyBinding();
            PropertyBinding dataAreaCodeBinding = new PropertyBinding();
            PropertyBinding masterKeysBinding = new PropertyBinding();
            PropertyBinding entityNameBinding = new PropertyBinding();
            PropertyBinding itemListBinding = new PropertyBinding();
            PropertyBinding formIdBinding = new PropertyBinding();
            PropertyBinding versionIdBinding = new PropertyBinding();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewDataVerSelect));
            ModelDefine modelDefine = new ModelDefine();
            this.providerSource1 = new ProviderSource(this.components);
            this.label1 = new Label();
            this.txtEntityName = new TextBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.panel3 = new Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)this.axJQGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            taskIdBinding.Control = this;
            taskIdBinding.Member = "TaskId";
            taskIdBinding.Name = "TaskId";
            dataAreaCodeBinding.Control = this;
            dataAreaCodeBinding.Member = "DataAreaCode";
            dataAreaCodeBinding.Name = "DataAreaCode";
            masterKeysBinding.Control = this;
            masterKeysBinding.Member = "MasterKeys";
            masterKeysBinding.Name = "MasterKeys";
            entityNameBinding.Control = this;
            entityNameBinding.Member = "EntityName";
            entityNameBinding.Name = "EntityName";
            itemListBinding.Control = this;
            itemListBinding.Member = "ItemList";
            itemListBinding.Name = "ItemList";
            formIdBinding.Control = this;
            formIdBinding.Member = "FormId";
            formIdBinding.Name = "FormId";
            versionIdBinding.Control = this;
            versionIdBinding.Member = "VersionId";
            versionIdBinding.Name = "VersionId";
            this.providerSource1.Bindings.Add(taskIdBinding);
            this.providerSource1.Bindings.Add(dataAreaCodeBinding);
            this.providerSource1.Bindings.Add(masterKeysBinding);
            this.providerSource1.Bindings.Add(entityNameBinding);
            this.providerSource1.Bindings.Add(itemListBinding);
            this.providerSource1.Bindings.Add(formIdBinding);
            this.providerSource1.Bindings.Add(versionIdBinding);
            this.providerSource1.CanSetNull = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(27, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "当前单位：";
            // 
            // txtEntityName
            // 
            this.txtEntityName.Location = new Point(95, 15);
            this.txtEntityName.Name = "txtEntityName";
            this.txtEntityName.ReadOnly = true;
            this.txtEntityName.Size = new Size(235, 21);
            this.txtEntityName.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtEntityName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(375, 51);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 329);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(375, 52);
            this.panel2.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(199, 14);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(99, 14);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.axJQGridView1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 51);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(375, 278);
            this.panel3.TabIndex = 4;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = DockStyle.Fill;
            this.axJQGridView1.Location = new Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = (AxHost.State)resources.GetObject("axJQGridView1.OcxState");
            this.axJQGridView1.Size = new Size(375, 278);
            this.axJQGridView1.TabIndex = 0;
            this.axJQGridView1.OnSetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEventHandler(this.axJQGridView1_OnSetEditData);
            // 
            // ViewDataVerSelect
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTDataMultiVer";
            modelDefine.Name = "ModelNDataMultiVer";
            modelDefine.Provider = this.providerSource1;
            modelDefine.ProviderType = "UI.CS.DataMultiVer.Provider";
            modelDefine.References = null;
            modelDefine.State = default(ModelStateCode);
            this.Models.Add(modelDefine);
            this.Name = "ViewDataVerSelect";
            this.Size = new Size(375, 381);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)this.axJQGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
