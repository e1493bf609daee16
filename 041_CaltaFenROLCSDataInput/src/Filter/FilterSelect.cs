/*
 * A WinForms user control lets the user pick or type a filter formula for a floating region and
 * sends the choice to a server model. The constructor lays out the controls, binds six of the
 * control's own properties to the matching provider items and registers one model definition. On
 * Load it calls the model's InitFormula action, then fills the combo box from FormulaListMember
 * and shows FormulaStrMember. The bound properties carry state between the UI and the model
 * actions, so the click handlers set them before calling Action.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.DataInput.Filter
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 浮动数据筛选：客户端窗口，数据由服务端模型 CS/FilterSelect（Provider: RegId/TaskId/FormId/
    /// FormulaList/FormulaStr/FloadOnlySum）提供；确定保存当前筛选式，"显示全部"删除筛选设置。
    /// </summary>
    public class FilterSelect : UIControl
    {
        /// <summary>
        /// 筛选模型的数据项（FilterSelectModelConst 的各项）：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            public int RegId { get; set; }
            public int TaskId { get; set; }
            public int FormId { get; set; }
            public List<FormulaItemInfo> FormulaList { get; set; }
            public string FormulaStr { get; set; }
            public bool FloadOnlySum { get; set; }
        }

        // The model name as FilterSelectModelConst gives it; its ModelType "ModelTFilterSelect" names no class,
        // so the type is the server model's full name, by which the engine finds it.
        private const string ModelName = "ModelNFilterSelect";
        private const string ModelType = "CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS.FilterSelect";

        /// <summary>
        /// The provider source holds the bindings below and is handed to the model definition as
        /// its provider, tying this control's properties to the model's items.
        /// </summary>
        private readonly ProviderSource _providerSource = new ProviderSource();
        private readonly ComboBox _cmbFormula = new ComboBox();
        private readonly CheckBox _chkOnlySum = new CheckBox();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnShowAll = new Button();
        private readonly Button _btnCancel = new Button();

        public FilterSelect()
        {
            Label lbl = new Label();
            lbl.Text = "筛选条件：";
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(12, 18);
            _cmbFormula.Location = new System.Drawing.Point(80, 15);
            _cmbFormula.Width = 300;
            _chkOnlySum.Text = "只显示汇总数据";
            _chkOnlySum.AutoSize = true;
            _chkOnlySum.Location = new System.Drawing.Point(80, 45);
            _btnOk.Text = "确定";
            _btnOk.Location = new System.Drawing.Point(140, 78);
            _btnOk.Click += BtnOk_Click;
            _btnShowAll.Text = "显示全部";
            _btnShowAll.Location = new System.Drawing.Point(222, 78);
            _btnShowAll.Click += BtnShowAll_Click;
            _btnCancel.Text = "取消";
            _btnCancel.Location = new System.Drawing.Point(304, 78);
            _btnCancel.Click += BtnCancel_Click;
            Controls.Add(lbl);
            Controls.Add(_cmbFormula);
            Controls.Add(_chkOnlySum);
            Controls.Add(_btnOk);
            Controls.Add(_btnShowAll);
            Controls.Add(_btnCancel);
            Size = new System.Drawing.Size(400, 116);

            // Each binding pairs a property of this control (Member) with a provider item (Name);
            // Member is plain text, so it must match the property names declared below exactly.
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "RegIdMember", Name = "RegId" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "TaskIdMember", Name = "TaskId" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FormIdMember", Name = "FormId" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FormulaListMember", Name = "FormulaList" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FormulaStrMember", Name = "FormulaStr" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "FloadOnlySumMember", Name = "FloadOnlySum" });
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelType;
            modelDefine.Name = ModelName;
            modelDefine.Provider = _providerSource;
            // ProviderType names the nested Provider class, whose property names match the binding
            // Names.
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
            Models.Add(modelDefine);
            Load += FilterSelect_Load;
        }

        /// <summary>浮动区域Id</summary>
        public int RegIdMember { get; set; }

        /// <summary>任务Id</summary>
        public int TaskIdMember { get; set; }

        /// <summary>表单Id</summary>
        public int FormIdMember { get; set; }

        /// <summary>已保存的筛选表达式</summary>
        public List<FormulaItemInfo> FormulaListMember { get; set; }

        /// <summary>当前筛选表达式</summary>
        public string FormulaStrMember { get; set; }

        /// <summary>只显示汇总数据</summary>
        public bool FloadOnlySumMember { get; set; }

        private void FilterSelect_Load(object sender, EventArgs e)
        {
            // When the control is not hosted in a form, Enter/Esc are not mapped to the buttons,
            // and the click handlers below also skip setting a dialog result.
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _btnOk;
                ParentForm.CancelButton = _btnCancel;
            }
            // InitFormula runs before the bound list and current formula are read, so the combo
            // box reflects what the model action left in them; clearing first keeps items from an
            // earlier load out.
            Action(ModelName + ".InitFormula");
            _cmbFormula.Items.Clear();
            if (FormulaListMember != null)
            {
                foreach (FormulaItemInfo item in FormulaListMember)
                {
                    // Entry "A" is the model's fixed placeholder, not a saved formula.
                    if (!string.IsNullOrEmpty(item.Formula) && item.Index != "A")
                    {
                        // Example: for entries with Index "A", "1" and "2" where entry "2" has an
                        // empty formula, only entry "1" is listed.
                        _cmbFormula.Items.Add(item.Formula);
                    }
                }
            }
            // A null current formula shows as an empty box rather than failing.
            _cmbFormula.Text = FormulaStrMember ?? "";
            _chkOnlySum.Checked = FloadOnlySumMember;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // The text is trimmed, so " x>1 " is stored as "x>1", and the membership check below
            // compares this trimmed text with the listed items by exact string equality.
            FormulaStrMember = _cmbFormula.Text.Trim();
            FloadOnlySumMember = _chkOnlySum.Checked;
            // A formula typed anew joins the user's saved list before it is submitted.
            if (FormulaStrMember.Length > 0 && !_cmbFormula.Items.Contains(FormulaStrMember))
            {
                // AppendFormula is skipped for empty text, but Submit still runs, which sends an
                // empty formula.
                Action(ModelName + ".AppendFormula");
            }
            Action(ModelName + ".Submit");
            if (ParentForm != null)
            {
                // Setting the parent form's DialogResult closes a modal dialog with OK.
                ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void BtnShowAll_Click(object sender, EventArgs e)
        {
            // Show All takes the current checkbox state but leaves FormulaStrMember as it was
            // loaded.
            FloadOnlySumMember = _chkOnlySum.Checked;
            Action(ModelName + ".ShowAll");
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Cancel, also reached by Esc through the form's CancelButton, closes via FormClose
            // and sets no dialog result.
            this.FormClose();
        }
    }
}
