/*
 * Lets the user pick a print template and then print or preview the current form through the print
 * model. Load runs the model's Init, which fills PrintTempletGroup and CurrentPrintTemplet, and
 * then builds the combo box from them. Print and Preview both go through RunPrint. RunPrint stores
 * the chosen group, clears AlertMsg and the hidden FormPrint's actions, and runs the model action.
 * It then either shows the model's warning or replays the returned actions on a report or bill
 * printer in RunPrintActions. Only a successful Print closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using DraviLio;

namespace CaltaFen.ROL.CS.DataInput.Print
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 打印模板选择：列出打印设置（模板组），按所选模板打印或预览当前表单。服务端为打印模型
    /// （PrintPlugin.New.PrintModel：Init/Submit/PrintView，从域中的表单选择器和表单编辑器取当前表单），
    /// 编辑器的打印动作经本窗口的表单打印控件（ModelNFormPrint）回到客户端，在此交给打印控件执行。
    /// 由数据录入窗口以 OpenWindow 打开，与表单选择器、表单编辑器同在一个域中。
    /// </summary>
    public class PrintTempletSelect : UIControl
    {
        /// <summary>
        /// 打印模型的数据项：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            public List<PrintTempletGroup> PrintTempletGroup { get; set; }
            public PrintTempletGroup CurrentPrintTemplet { get; set; }
            public bool IsCustomTemplet { get; set; }
            public string AlertMsg { get; set; }
        }

        // value chosen here: the print model's name and type; the engine finds the model class by its full name.
        private const string ModelName = "ModelNPrint";
        private const string ModelType = "CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New.PrintModel";

        private readonly ProviderSource _providerSource = new ProviderSource();
        /// <summary>
        /// Hidden control that receives the print actions sent back by the editor; its Actions list
        /// is read after each model action. It is added to Controls while invisible, so it belongs
        /// to this window without being shown.
        /// </summary>
        private readonly FormPrint _formPrint = new FormPrint();
        private readonly ComboBox _cmbTemplet = new ComboBox();
        private readonly Button _btnPrint = new Button();
        private readonly Button _btnPreview = new Button();
        private readonly Button _btnCancel = new Button();

        public PrintTempletSelect()
        {
            Label lbl = new Label();
            lbl.Text = "打印模板：";
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(12, 18);
            // DropDownList limits the choice to listed items, and only TempletItem objects are
            // ever added, so SelectedItem is either a TempletItem or null.
            _cmbTemplet.DropDownStyle = ComboBoxStyle.DropDownList;
            _cmbTemplet.Location = new System.Drawing.Point(80, 15);
            _cmbTemplet.Width = 260;
            _btnPrint.Text = "打印";
            _btnPrint.Location = new System.Drawing.Point(100, 50);
            _btnPrint.Click += BtnPrint_Click;
            _btnPreview.Text = "预览";
            _btnPreview.Location = new System.Drawing.Point(182, 50);
            _btnPreview.Click += BtnPreview_Click;
            _btnCancel.Text = "取消";
            _btnCancel.Location = new System.Drawing.Point(264, 50);
            _btnCancel.Click += BtnCancel_Click;
            _formPrint.Visible = false;
            Controls.Add(lbl);
            Controls.Add(_cmbTemplet);
            Controls.Add(_btnPrint);
            Controls.Add(_btnPreview);
            Controls.Add(_btnCancel);
            Controls.Add(_formPrint);
            Size = new System.Drawing.Size(360, 88);

            // Member and item name are the same string in each binding. Renaming a property here
            // also needs the matching Provider property and binding strings renamed.
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "PrintTempletGroup", Name = "PrintTempletGroup" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "CurrentPrintTemplet", Name = "CurrentPrintTemplet" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "IsCustomTemplet", Name = "IsCustomTemplet" });
            _providerSource.Bindings.Add(new PropertyBinding { Control = this, Member = "AlertMsg", Name = "AlertMsg" });
            ModelDefine modelDefine = new ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = ModelType;
            modelDefine.Name = ModelName;
            modelDefine.Provider = _providerSource;
            modelDefine.ProviderType = typeof(Provider).FullName;
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Show;
            Models.Add(modelDefine);
            Load += PrintTempletSelect_Load;
        }

        /// <summary>打印设置（模板组）</summary>
        public List<PrintTempletGroup> PrintTempletGroup { get; set; }

        /// <summary>所选的打印设置；为空时按表单默认模板打印</summary>
        public PrintTempletGroup CurrentPrintTemplet { get; set; }

        /// <summary>所用模板是否自定义模板</summary>
        public bool IsCustomTemplet { get; set; }

        /// <summary>提示信息</summary>
        public string AlertMsg { get; set; }

        private void PrintTempletSelect_Load(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _btnPrint;
                ParentForm.CancelButton = _btnCancel;
            }
            // Init runs before the list is built because it is the step that fills
            // PrintTempletGroup and CurrentPrintTemplet through the bindings.
            Action(ModelName + ".Init");
            _cmbTemplet.Items.Clear();
            if (PrintTempletGroup != null)
            {
                foreach (PrintTempletGroup group in PrintTempletGroup)
                {
                    _cmbTemplet.Items.Add(new TempletItem(group));
                    // Groups are matched by ID. If none matches, no item is selected, so
                    // SelectedItem is null in RunPrint and CurrentPrintTemplet goes out as null,
                    // meaning the form's default template.
                    if (CurrentPrintTemplet != null && group.ID == CurrentPrintTemplet.ID)
                    {
                        _cmbTemplet.SelectedIndex = _cmbTemplet.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// 以所选模板执行打印模型的动作，并把编辑器交回的打印动作交给打印控件；出错时提示并返回 false。
        /// </summary>
        private bool RunPrint(string action)
        {
            // The selection is copied into CurrentPrintTemplet before the action, so the bound
            // value reaches the model with it.
            TempletItem item = _cmbTemplet.SelectedItem as TempletItem;
            CurrentPrintTemplet = item == null ? null : item.Group;
            // Cleared first so a warning left by an earlier click does not stop this run.
            AlertMsg = string.Empty;
            // The printer model appends to the actions it is sent, so the last run's go first.
            _formPrint.Actions = null;
            Action(ModelName + "." + action);
            // A non-empty AlertMsg after the action stops the run here, and no returned print
            // actions are executed.
            if (!string.IsNullOrEmpty(AlertMsg))
            {
                CommonMsgDlg.WarnDlg(AlertMsg);
                return false;
            }
            if (_formPrint.Actions != null)
            {
                RunPrintActions(_formPrint.Actions);
            }
            return true;
        }

        /// <summary>
        /// 按顺序执行打印动作：Load 一个参数（模板）或 Add 用票据打印，Load 两个参数（数据、模板）用报表打印；
        /// Print、Preview 作用于最后装入的打印控件。
        /// </summary>
        private static void RunPrintActions(List<Dictionary<string, object>> actions)
        {
            IReportPrinter printer = new ReportPrinterClass();
            IBillPrinter billPrinter = new BillPrinterClass();
            bool isBill = false;
            foreach (Dictionary<string, object> action in actions)
            {
                // Each action is a dictionary with a "Name" string and an "Args" object array;
                // names not handled below are skipped.
                object[] args = action["Args"] as object[];
                switch (action["Name"].ToString())
                {
                    case "Load":
                        // Example: Load(template) sets isBill and loads the bill printer, while
                        // Load(data, template) clears it and loads the report printer. A later
                        // Print or Preview then goes to whichever printer was loaded last.
                        isBill = args.Length == 1;
                        if (isBill)
                        {
                            billPrinter.Load(args[0]);
                        }
                        else
                        {
                            printer.Load(args[0], args[1]);
                        }
                        break;
                    case "XMLToLabels":
                        printer.XMLToLabels(args[0].ToString());
                        break;
                    case "Add":
                        // Add always switches to the bill printer, even after a two-argument Load.
                        isBill = true;
                        billPrinter.Add(args[0], args[1]);
                        break;
                    case "Print":
                        if (isBill)
                        {
                            billPrinter.Print();
                        }
                        else
                        {
                            printer.Print();
                        }
                        break;
                    case "Preview":
                        if (isBill)
                        {
                            billPrinter.Preview();
                        }
                        else
                        {
                            printer.Preview();
                        }
                        break;
                }
            }
        }

        private void BtnPrint_Click(object sender, EventArgs e)
        {
            if (RunPrint("Submit"))
            {
                // Only a successful print closes the window. A preview or a warning leaves it open
                // for another try.
                FormClose(DialogResult.OK);
            }
        }

        private void BtnPreview_Click(object sender, EventArgs e)
        {
            RunPrint("PrintView");
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            FormClose(DialogResult.Cancel);
        }

        /// <summary>下拉框中的一个打印设置，以标题显示</summary>
        private class TempletItem
        {
            public TempletItem(PrintTempletGroup group)
            {
                Group = group;
            }

            public PrintTempletGroup Group { get; private set; }

            public override string ToString()
            {
                // The combo box shows each item's ToString, so the group's Title is the visible
                // text.
                return Group.Title;
            }
        }
    }
}
