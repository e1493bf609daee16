/*
 * Shows a checkbox tree of form groups, limited to forms that appear in the current work item, and
 * keeps parent and child check marks in step. On OK it gathers the checked forms into
 * SelectedForms and closes the hosting form with an OK result. The constructor fills the tree once
 * through FillForms, which depends on IsFormInWork and so needs CurrentWork set first. Form nodes
 * are keyed by form id and carry their FormItem in Tag, and group nodes are keyed by group id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.CS.DataInput
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    public class WorklowFormSelected : UIControl
    {
        public string OperateName { get; set; }
        public WorkItemsInfo CurrentWork { get; set; }
        public Dictionary<int, string> SelectedForms { get; set; }
        /// <summary>
        /// Gathers results across all GetCheckedNode calls and is never cleared, so a second call
        /// returns the same dictionary with earlier entries still in it.
        /// </summary>
        Dictionary<int, string> lst = new Dictionary<int, string>();

        private IContainer components;
        private TreeView treeViewFormSelect;
        private Button btnOK;
        private Button btnCancel;
        private ProviderSource providerSource1;

        public WorklowFormSelected(FormGroupItem[] groupItems, string operateName, WorkItemsInfo currentWork)
        {
            InitializeComponent();
            OperateName = operateName;
            // CurrentWork must be set before FillForms, since IsFormInWork reads its Works list
            // while the tree is built.
            CurrentWork = currentWork;

            FillForms(groupItems, treeViewFormSelect.Nodes);
        }

        private bool HasDisplayChilds(FormGroupItem groupItems)
        {
            // Forms held directly or in any subgroup count.
            return groupItems.Forms.Any(formItem => IsFormInWork(formItem.FormId))
                || (null != groupItems.Groups && groupItems.Groups.Any(HasDisplayChilds));
        }

        private void FillForms(FormGroupItem[] groupItems, TreeNodeCollection nodes)
        {
            if (null == groupItems || 0 == groupItems.Length) return;

            // Every call, recursive ones too, adds its own "99999" node, so nested groups sit
            // under a further 所有报表 node. A "99999" node left empty is removed again.
            nodes.Add("99999", "所有报表");//根节点
            for (int i = 0; i < groupItems.Count(); i++)
            {
                // A group with either of these two titles is skipped along with its subgroups, and
                // a group with nothing to show adds no node.
                if (groupItems[i].Title == "所有报表" || groupItems[i].Title == "待办事项") continue;
                var v = HasDisplayChilds(groupItems[i]);
                if (!v) continue;
                nodes["99999"].Nodes.Add(groupItems[i].GroupId.ToString(), groupItems[i].Title);
                for (int j = 0; j < groupItems[i].Forms.Count(); j++)
                {
                    if (!IsFormInWork(groupItems[i].Forms[j].FormId))
                    {
                        continue;
                    }
                    TreeNode treeNode = nodes["99999"].Nodes[groupItems[i].GroupId.ToString()].Nodes.Add(
                        groupItems[i].Forms[j].FormId.ToString(),
                        groupItems[i].Forms[j].Title);
                    treeNode.Tag = groupItems[i].Forms[j];
                }
                if (null != groupItems[i].Groups && groupItems[i].Groups.Count() > 0)
                    FillForms(groupItems[i].Groups, nodes["99999"].Nodes[groupItems[i].GroupId.ToString()].Nodes);
            }

            if (nodes["99999"].Nodes.Count == 0)
            {
                nodes.RemoveByKey("99999");
                return;
            }
            nodes["99999"].Expand();
        }

        private bool IsFormInWork(int formId)
        {
            // True when any entry in CurrentWork.Works has the same FormId, so an empty Works list
            // hides every form.
            return CurrentWork.Works.Any(work => formId == work.FormId);
        }

        #region Tree方法

        /// <summary>
        /// Sets the node and its whole subtree to the same state, depth first.
        /// </summary>
        private static void TreeNodeChild(TreeNode aTreeNode, bool aChecked)
        {
            if (aTreeNode == null)
                return;
            aTreeNode.Checked = aChecked;
            foreach (TreeNode subNode in aTreeNode.Nodes)
            {
                TreeNodeChild(subNode, aChecked);
            }
        }

        /// <summary>
        /// Checking a node checks every ancestor. Unchecking clears the parent only when the parent
        /// is checked and none of its children is. A parent with checked children A and B stays
        /// checked when B is unchecked, then is unchecked, and the walk continues upward, once A is
        /// unchecked too.
        /// </summary>
        private static void TreeNodeCheck(TreeNode aTreeNode, bool aChecked)
        {
            if (aTreeNode == null)
                return;
            aTreeNode.Checked = aChecked;
            if (aChecked)
            {
                //被选中时，向上进行选中检查
                TreeNodeCheck(aTreeNode.Parent, aChecked);
                return;
            }
            //被取消选中时，向上仅当无选中状态的子节点时进行取消检查 
            if (aTreeNode.Parent != null && aTreeNode.Parent.Checked)
            {
                foreach (TreeNode subNode in aTreeNode.Parent.Nodes)
                {
                    if (subNode.Checked)
                    {
                        return;
                    }
                }
                TreeNodeCheck(aTreeNode.Parent, aChecked);
            }
        }

        /// <summary>
        /// Setting Checked in code raises AfterCheck again. While this flag is set, those nested
        /// events return at once, so only the user's click drives propagation.
        /// </summary>
        private bool _updateTreeNode;

        private void TreeViewFormSelectAfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_updateTreeNode) return;

            _updateTreeNode = true;
            try
            {
                TreeNodeChild(e.Node, e.Node.Checked);
                TreeNodeCheck(e.Node, e.Node.Checked);
            }
            finally
            {
                _updateTreeNode = false;
            }
        }
        #endregion

        private void BtnOkClick(object sender, EventArgs e)
        {
            // SelectedForms is set even without a ParentForm, and in that case nothing closes.
            SelectedForms = GetCheckedNode(treeViewFormSelect.Nodes);
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
                ParentForm.Close();
            }
        }
        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
                ParentForm.Close();
            }
        }
        /// <summary>
        /// Collects only checked nodes that have no children, keyed by the integer parsed from the
        /// node name. A duplicate id keeps its first text, and children are searched even under an
        /// unchecked node.
        /// </summary>
        public Dictionary<int, string> GetCheckedNode(TreeNodeCollection tnc)
        {
            int id;
            foreach (TreeNode tn in tnc)
            {
                if (tn.Checked)
                {
                    id = int.Parse(tn.Name);
                    if (tn.Nodes.Count == 0 && !lst.ContainsKey(id))
                    {
                        lst.Add(id, tn.Text);
                    }
                }
                GetCheckedNode(tn.Nodes);
            }
            return lst;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds OperateName, CurrentWork and SelectedForms to providerSource1 and registers it as
        /// the provider of ModelNCsFormSelectModel, then wires AfterCheck and both buttons' Click
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            PropertyBinding propertyBinding1 = new PropertyBinding();
            PropertyBinding propertyBinding2 = new PropertyBinding();
            PropertyBinding propertyBinding3 = new PropertyBinding();
            ModelDefine modelDefine1 = new ModelDefine();
            this.providerSource1 = new ProviderSource(this.components);
            this.treeViewFormSelect = new TreeView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "OperateName";
            propertyBinding1.Name = "OperateName";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "CurrentWork";
            propertyBinding2.Name = "CurrentWork";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "SelectedForms";
            propertyBinding3.Name = "SelectedForms";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.CanSetNull = false;
            // 
            // treeViewFormSelect
            // 
            this.treeViewFormSelect.CheckBoxes = true;
            this.treeViewFormSelect.FullRowSelect = true;
            this.treeViewFormSelect.Indent = 19;
            this.treeViewFormSelect.ItemHeight = 20;
            this.treeViewFormSelect.Location = new Point(0, 0);
            this.treeViewFormSelect.Name = "treeViewFormSelect";
            this.treeViewFormSelect.Size = new Size(305, 333);
            this.treeViewFormSelect.TabIndex = 0;
            this.treeViewFormSelect.AfterCheck += new TreeViewEventHandler(this.TreeViewFormSelectAfterCheck);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(52, 346);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(171, 346);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.BtnCancelClick);
            // 
            // WorklowFormSelected
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.treeViewFormSelect);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCsFormSelectModel";
            modelDefine1.Name = "ModelNCsFormSelectModel";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "CS.DataInput.WorklowFormSelected.Provider";
            modelDefine1.References = null;
            modelDefine1.State = ModelStateCode.Default;
            this.Models.Add(modelDefine1);
            this.Name = "WorklowFormSelected";
            this.Size = new Size(304, 382);
            this.ResumeLayout(false);
        }
    }
}
