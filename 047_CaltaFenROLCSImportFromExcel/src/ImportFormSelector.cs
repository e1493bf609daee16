/*
 * Shows the form groups returned by the ModelNImportFormSelector model as a check-box tree and
 * turns the checked form leaves into a set of form ids. ReloadForms runs the model action, reads
 * its results from the bound FormGroups and AlertMsg, rebuilds the tree and checks everything.
 * Submit must be called afterwards to fill SelectedForms, which ReloadForms empties. The
 * AfterCheck handler spreads each check change to every descendant and up through the ancestors.
 * Group and form nodes are told apart only by their image key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.ImportFromExcel
{
    public class ImportFormSelector : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// These image keys double as node-type markers: GetSelectForm counts only nodes whose
        /// ImageKey equals FormDefineImage.
        /// </summary>
        private const string FormGroupImage = "FormGroup";
        private const string FormDefineImage = "FormDefine";
        /// <summary>
        /// True while the AfterCheck handler is changing Checked on other nodes. Each such change
        /// raises AfterCheck again, and the flag makes those nested calls return at once.
        /// </summary>
        private bool _updateTreeNode;
        private IContainer components;
        private TreeView treeView;
        private ProviderSource providerSource;
        private ImageList imageList;
        public int TaskId
        {
            get;
            set;
        }
        public List<FormItem> FormGroups
        {
            get;
            set;
        }
        public string AlertMsg
        {
            get;
            set;
        }
        /// <summary>
        /// Ids of the checked forms. Each Submit replaces the set with a new one, while ReloadForms
        /// empties it without replacing it.
        /// </summary>
        public HashSet<int> SelectedForms
        {
            get;
            private set;
        }
        public ImportFormSelector()
        {
            this.InitializeComponent();
            this.treeView.HideSelection = false;
            this.imageList.Images.Add(FormGroupImage, global::CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources.folder);
            this.imageList.Images.Add(FormDefineImage, global::CaltaFen.ROL.CS.ImportFromExcel.Properties.Resources.file);
            this.treeView.ImageList = this.imageList;
            this.InitEvent();
        }
        
        private void InitEvent()
        {
            this.treeView.AfterCheck += this.treeView_AfterCheck;
        }
        private void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (this._updateTreeNode)
            {
                return;
            }
            this._updateTreeNode = true;
            try
            {
                this.TreeNodeChild(e.Node, e.Node.Checked);
                this.TreeNodeCheck(e.Node, e.Node.Checked);
            }
            finally
            {
                this._updateTreeNode = false;
            }
        }
        /// <summary>
        /// Walks upward. Checking a node checks every ancestor. Unchecking it unchecks the parent
        /// only if the parent is checked and none of its children is still checked, then repeats
        /// from there. For example, with group G holding forms A and B, unchecking A leaves G
        /// checked while B is checked, and then unchecking B unchecks G.
        /// </summary>
        private void TreeNodeCheck(TreeNode treeNode, bool nodeChecked)
        {
            if (treeNode == null)
            {
                return;
            }
            treeNode.Checked = nodeChecked;
            if (nodeChecked)
            {
                this.TreeNodeCheck(treeNode.Parent, true);
                return;
            }
            if (treeNode.Parent != null && treeNode.Parent.Checked)
            {
                foreach (TreeNode treeNode2 in treeNode.Parent.Nodes)
                {
                    if (treeNode2.Checked)
                    {
                        return;
                    }
                }
                this.TreeNodeCheck(treeNode.Parent, false);
            }
        }
        /// <summary>
        /// Sets the node and every descendant to the same state, depth first.
        /// </summary>
        private void TreeNodeChild(TreeNode treeNode, bool nodeChecked)
        {
            if (treeNode == null)
            {
                return;
            }
            treeNode.Checked = nodeChecked;
            foreach (TreeNode treeNode2 in treeNode.Nodes)
            {
                this.TreeNodeChild(treeNode2, nodeChecked);
            }
        }
        public void ReloadForms()
        {
            try
            {
                if (this.SelectedForms == null)
                {
                    this.SelectedForms = new HashSet<int>();
                }
                this.SelectedForms.Clear();
                // A non-empty AlertMsg after the action is shown as a warning, and the tree is
                // then left as it was.
                Action("ModelNImportFormSelector.InitFormTree");
                if (!string.IsNullOrEmpty(this.AlertMsg))
                {
                    CaltaFen.CommonControl.CommonMsgDlg.WarnDlg(this.AlertMsg);
                    return;
                }
                this.treeView.BeginUpdate();
                this.treeView.Nodes.Clear();
                // Each root is a group. Its forms come first as leaves labelled "[Code]Title",
                // then its subgroups. Node keys are the ids as text, which Submit parses back.
                foreach (FormItem current in this.FormGroups)
                {
                    TreeNode treeNode = this.treeView.Nodes.Add(current.Id.ToString(), current.Title, FormGroupImage, FormGroupImage);
                    if (current.Forms != null && current.Forms.Length > 0)
                    {
                        FormItem[] forms = current.Forms;
                        for (int i = 0; i < forms.Length; i++)
                        {
                            FormItem formItem = forms[i];
                            treeNode.Nodes.Add(formItem.Id.ToString(), string.Format("[{0}]{1}", formItem.Code, formItem.Title), FormDefineImage, FormDefineImage);
                        }
                    }
                    if (current.Groups != null && current.Groups.Length > 0)
                    {
                        this.AddChildGroups(current.Groups, treeNode);
                    }
                }
                // Checking each root raises AfterCheck, which cascades to every descendant, so the
                // whole tree starts checked.
                this.AllSelect(true);
            }
            finally
            {
                this.treeView.EndUpdate();
            }
        }
        /// <summary>
        /// Builds nested groups the same way as the top level, recursing to any depth. Null or
        /// empty Forms and Groups arrays add nothing.
        /// </summary>
        private void AddChildGroups(FormItem[] groups, TreeNode rootNode)
        {
            FormItem[] array = groups;
            for (int i = 0; i < array.Length; i++)
            {
                FormItem formItem = array[i];
                TreeNode treeNode = rootNode.Nodes.Add(formItem.Id.ToString(), formItem.Title, FormGroupImage, FormGroupImage);
                if (formItem.Forms != null && formItem.Forms.Length > 0)
                {
                    FormItem[] forms = formItem.Forms;
                    for (int j = 0; j < forms.Length; j++)
                    {
                        FormItem formItem2 = forms[j];
                        treeNode.Nodes.Add(formItem2.Id.ToString(), string.Format("[{0}]{1}", formItem2.Code, formItem2.Title), FormDefineImage, FormDefineImage);
                    }
                }
                if (formItem.Groups != null && formItem.Groups.Length > 0)
                {
                    this.AddChildGroups(formItem.Groups, treeNode);
                }
            }
        }
        
        /// <summary>
        /// Collects ids from every level of the tree. A form listed under several groups is
        /// recorded once because the set drops duplicates.
        /// </summary>
        public void Submit()
        {
            HashSet<int> hashSet = new HashSet<int>();
            
            foreach (TreeNode treeNode in this.treeView.Nodes)
            {
                GetSelectForm(hashSet, treeNode);
                if (treeNode.Nodes.Count > 0)
                {
                    this.GetChildNodesSelected(treeNode.Nodes, hashSet);
                }
            }
            this.SelectedForms = hashSet;
        }
        private void GetChildNodesSelected(TreeNodeCollection childNodes, HashSet<int> formIds)
        {
            foreach (TreeNode treeNode in childNodes)
            {
                GetSelectForm(formIds, treeNode);
                if (treeNode.Nodes.Count > 0)
                {
                    this.GetChildNodesSelected(treeNode.Nodes, formIds);
                }
            }
        }
        /// <summary>
        /// A node counts only if it carries the form image, is checked and has a name that parses
        /// as an int. Checked groups and unparsable names are skipped.
        /// </summary>
        private static void GetSelectForm(HashSet<int> formIds, TreeNode node)
        {
            int num;
            if (node.ImageKey.Equals(FormDefineImage) && node.Checked && int.TryParse(node.Name, out num) && !formIds.Contains(num))
            {
                formIds.Add(num);
            }
        }
        
        /// <summary>
        /// Sets only the roots, and the AfterCheck cascade carries the state to every node below.
        /// </summary>
        public void AllSelect(bool isSelected)
        {
            foreach (TreeNode treeNode in this.treeView.Nodes)
            {
                treeNode.Checked = isSelected;
            }
        }
        /// <summary>
        /// Inverts the check state of the roots' direct children rather than clearing it, and each
        /// toggle cascades through AfterCheck. For example, with root R, A checked and B unchecked,
        /// unchecking A unchecks R because no child stays checked. Then checking B checks R again,
        /// leaving A off and B and R on.
        /// </summary>
        public void Deselect()
        {
            foreach (TreeNode treeNode in this.treeView.Nodes)
            {
                foreach (TreeNode treeNode2 in treeNode.Nodes)
                {
                    treeNode2.Checked = !treeNode2.Checked;
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.treeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // providerSource
            propertyBinding.Control = this;
            propertyBinding.Member = "TaskId";
            propertyBinding.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FormGroups";
            propertyBinding2.Name = "FormGroups";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "AlertMsg";
            propertyBinding3.Name = "AlertMsg";
            this.providerSource.Bindings.Add(propertyBinding);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.CanSetNull = false;
            // treeView
            this.treeView.CheckBoxes = true;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.Location = new System.Drawing.Point(3, 3);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(488, 377);
            this.treeView.TabIndex = 0;
            // imageList
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // ImportFormSelector
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTImportFormSelector";
            modelDefine.Name = "ModelNImportFormSelector";
            modelDefine.Provider = this.providerSource;
            modelDefine.ProviderType = "UI.CS.ImportFromSelector.Provider";
            modelDefine.References = null;
            modelDefine.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Default;
            this.Models.Add(modelDefine);
            this.Name = "ImportFormSelector";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(494, 383);
            this.ResumeLayout(false);

        }
    }
}
