/*
 * Hosts a template picker: a QueryTempletTree is built in code and placed in pnlTree, and the user
 * can search it by name. The user then picks a TempletDefine node by double-clicking it or by
 * pressing the submit button. Both paths go through SetSelectModal, which parses the node key into
 * ModalId and runs the ModelNAnalysisSelectModal.Submit action. The provider bound in the designer
 * carries ModalId, FormId and AlertMsg. If AlertMsg is empty after the action, the parent form
 * closes with OK; otherwise the message is shown and it closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.CommonControl;
using System.Threading;

namespace CaltaFen.ROL.CS.DataInput.AnalysisSetting
{
    public partial class AnalysisSelectModalForm : UIControl
    {
        public AnalysisSelectModalForm(int formId)
        {
            InitializeComponent();
            this.FormId = formId;

            // QueryTempletTree
            this.templetTree = new CaltaFen.ROL.Client.Query.TempletTree.QueryTempletTree();
            this.templetTree.ChildNodes = null;
            this.templetTree.CurrentNode = null;
            this.templetTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templetTree.DomainName = null;
            this.templetTree.FunType = FunType;
            this.templetTree.IsGroupTree = false;
            this.templetTree.Name = "templetTree";
            this.templetTree.Padding = new System.Windows.Forms.Padding(3);

            this.templetTree.QueryTreeVisible = true;
            this.templetTree.SearchResult = null;
            this.templetTree.SearchString = null;
            this.templetTree.Size = new System.Drawing.Size(439, 487);
            this.templetTree.TabIndex = 0;

            // Must be wired before Init, so events raised by the tree reach this form.
            this.templetTree.SearchEndEvent += templetTree_SearchEndEvent;
            this.templetTree.QueryTreeNodeMouseDoubleClick += this.templetTree_QueryTreeNodeMouseDoubleClick;

            this.templetTree.Init(false, FunType);
            this.templetTree.QueryTreeView.SelectedNode = null;
            this.pnlTree.Controls.Add(this.templetTree);
        }

        //查询节点双击事件
        void templetTree_QueryTreeNodeMouseDoubleClick(TreeNode e)
        {
            // Group nodes are ignored on double-click; only TempletDefine nodes select a template.
            var eventItem = (TreeNodeDataItem)e.Tag;
            if (eventItem.EntityCss.Equals("TempletDefine"))
            {
                SetSelectModal(eventItem);
            }
        }

        void templetTree_SearchEndEvent()
        {
            // QueryTreeVisible false means search results are showing, so the button offers to
            // cancel the search.
            this.btnSearch.Text = this.templetTree.QueryTreeVisible ? "检索(&S)" : "取消检索(&S)";
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // Submit needs a selected TempletDefine node; no selection or a group node only shows
            // a prompt and leaves the form open.
            if (this.templetTree.CurrentNodeInfo == null)
            {
                CommonMsgDlg.MsgDlg("请选择过录查询模板。");
                return;
            }

            TreeNodeDataItem item = (TreeNodeDataItem)this.templetTree.CurrentNodeInfo.Tag;
            if (item.EntityCss.Equals("TempletGroup"))
            {
                CommonMsgDlg.MsgDlg( "请选择过录查询模板。");
                return;
            }

            if (item.EntityCss.Equals("TempletDefine"))
            {
                this.searchString = string.Empty;
                SetSelectModal(item);
            }
        }

        private void SetSelectModal(TreeNodeDataItem item)
        {
            this.AlertMsg = string.Empty;
            int modalId;
            // A failed parse leaves modalId at 0, so a missing or non-numeric key takes the
            // failure branch, as does any key of 0 or below.
            int.TryParse(item.EntityKeyData, out modalId);
            if (modalId > 0)
            {
                this.ModalId = modalId;
                // AlertMsg was cleared above, so only a message set during this action decides
                // between OK and Cancel.
                this.Action("ModelNAnalysisSelectModal.Submit");
                if (string.IsNullOrEmpty(this.AlertMsg))
                {
                    this.CloseForm(DialogResult.OK);
                }
                else
                {
                    CommonMsgDlg.MsgDlg(this.AlertMsg);
                    this.CloseForm(DialogResult.Cancel);
                }
            }
            else
            {
                CommonMsgDlg.MsgDlg( "获取模板失败。");
                this.CloseForm(DialogResult.Cancel);
            }
        }

        private void CloseForm(DialogResult dialogResult)
        {
            // Without a hosting form, nothing closes and no DialogResult is set.
            if (this.ParentForm != null)
            {
                this.ParentForm.DialogResult = dialogResult;
                this.ParentForm.Close();
            }
        }

        //关闭
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.CloseForm(DialogResult.Cancel);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.templetTree.SearchModalByName(txtSearchString.Text.Trim());
        }

        /// <summary>
        /// 异步委托查询
        /// </summary>       
        private void txtSearchString_TextChanged(object sender, EventArgs e)
        {
            // Each text change starts a new thread that runs SearchModalByName on the trimmed
            // text, so typing does not wait for the search.
            Thread t = new Thread(templetTree.SearchModalByName);
            t.Start(this.txtSearchString.Text.Trim());
        }
    }
}
