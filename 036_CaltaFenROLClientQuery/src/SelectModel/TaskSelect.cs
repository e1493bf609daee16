/*
 * Shows the tasks the model returns as a checkable tree grouped by period type and hands back the
 * ids the user ticks. On load the InitTasks action fills the bound TasksArray. Each group becomes
 * a root node named after the period type of its first task, and each task becomes a child whose
 * Tag holds its id. Check changes spread down to children and up to parents, and checking a node
 * clears every other group, so a selection stays within one group. The OK button gathers the
 * ticked children into SelectedTasks, which SelectModelGuid reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.QueryPanel.CS;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Client.FieldSelector;
using CaltaFen.ROL.Client.FieldSelector.CommonClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window.Part;

namespace CaltaFen.ROL.Client.Query.SelectModel
{
    /// <summary>
    /// 任务选择窗体（动态穿梭菜单）
    /// </summary>
    public partial class TaskSelect : UIControl
    {
        public TaskSelect()
        {
            this.InitializeComponent();
        }

        #region ToJson

        /// <summary>
        /// Bound by name in the designer. Each outer element is one group, and each inner array is
        /// one task whose index 0 is the id and index 1 the display title.
        /// </summary>
        public string[][][] TasksArray
        {
            get;
            set;
        }
        public int[] SelectedTasks
        {
            get;
            set;
        }

        #endregion

        #region 事件对象及事件方法声明

        #region 事件对象

        List<CheckBox> _checkBoxList = new List<CheckBox>();

        #endregion

        #endregion

        #region 事件方法定义

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void TaskSelect_Load(object sender, EventArgs e)
        {
            // Runs before the loop because the loop reads TasksArray, which is bound to the model.
            this.Action("ModelNSelectModel.InitTasks");

            //注册TreeView的“AfterCheck”事件
            treeView1.CheckBoxes = true;

            treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);

            int count = 0;
            foreach (String[][] tasks in TasksArray)
            {
                //任务节点
                String[] taskArray = tasks[0];
                // The group's first task decides its period type. A group whose first task has an
                // empty FromPeriod is left out of the tree along with all its tasks.
                int taskId = Convert.ToInt32(taskArray[0]);
                TaskDefine taskDefine = CacheMgr.RuntimeFormController.QueryTaskDefine(taskId);
                String fromPeriod = taskDefine.FromPeriod;

                //判断时期类型
                if (fromPeriod != string.Empty)
                {
                    com.miletra.period.PeriodWrapper wrapper = new com.miletra.period.PeriodWrapper(fromPeriod);
                    int periodType = wrapper.Type;
                    string periodType_name = "时期类型：" + com.miletra.period.PeriodConsts.typeToTitle(periodType);
                    TreeNode node1 = treeView1.Nodes.Add(periodType_name);
                    foreach (String[] task in tasks)
                    {
                        TreeNode node2 = node1.Nodes.Add(task[1]);
                        // The Tag keeps the id as the string from TasksArray; btnOK_Click converts
                        // it back with Convert.ToInt32.
                        node2.Tag = task[0];
                    }
                    count++;
                }
            }
            treeView1.ExpandAll();
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Only mouse or keyboard changes pass this check. The Checked assignments made inside
            // SetNodeChecked raise AfterCheck with TreeViewAction.Unknown and are ignored, so the
            // handler does not recurse on its own changes.
            if (e.Action != TreeViewAction.Unknown)
            {
                //通过修改treeView的checkbox会触发afterCheck事件
                SetNodeChecked(e.Node, e.Node.Checked);
            }
        }

        // 通过递归，设置该节点的所有父节点和所有子节点的Checked属性为相同
        private void SetNodeChecked(TreeNode tn, bool Checked)
        {
            // 设置所有子节点的Checked属性
            if (tn == null)
            {
                return;
            }

            // Downward pass: every descendant takes the new state.
            foreach (TreeNode node in tn.Nodes)
            {
                node.Checked = Checked;
                SetNodeChecked(node, Checked);    //递归处理子节点
            }


            // 由子节点反过来处理父节点
            TreeNode parent = tn;
            int nodeCount;
            // Upward pass: each ancestor becomes checked only when all of its direct children
            // match the new state. Example: in a group with tasks A and B, where B is unchecked,
            // checking A counts 1 of 2, so the group stays unchecked. Checking B then counts 2 of
            // 2 and checks the group. Unchecking any child always leaves its parent unchecked.
            while (parent.Parent != null) // 如果不是根节点，则循环
            {
                parent = parent.Parent;
                nodeCount = 0;    //用来统计父节点的直接下级节点中，与子节点的Checked属性相同的节点的个数

                foreach (TreeNode node in parent.Nodes)
                {
                    if (node.Checked == Checked)
                    {
                        nodeCount++;
                    }
                }
                if (nodeCount == parent.Nodes.Count) // 如果父节点的直接下级节点全部相同，则这些节点的父节点（即该父节点）也设为相应的属性
                {
                    parent.Checked = Checked;
                }
                else
                {
                    parent.Checked = false;    // 否则设为false
                }
            }

            #region 单选
            TreeNode preParent = new TreeNode();    // 存储原父节点
            // Single-group rule: on a check, every root is cleared together with its direct
            // children, except the node's parent, or the node itself when it is a root. Only one
            // level below the roots is cleared, which matches the two-level tree built on load.
            if (Checked)
            {
                // 选中
                if (tn.Parent != null)
                {
                    preParent = tn.Parent;
                    foreach (TreeNode node in treeView1.Nodes)
                    {
                        if (node != preParent)
                        {
                            node.Checked = false;
                            foreach (TreeNode subNode in node.Nodes)
                            {
                                subNode.Checked = false;
                            }
                        }
                    }
                }
                else
                {
                    foreach (TreeNode node in treeView1.Nodes)
                    {
                        if (node != tn)
                        {
                            node.Checked = false;
                            foreach (TreeNode subNode in node.Nodes)
                            {
                                subNode.Checked = false;
                            }
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Counts checked task nodes first so the array below can be sized exactly. Group nodes
            // are not counted.
            int checkCount = 0;
            foreach (TreeNode parentNode in treeView1.Nodes)
            {
                foreach (TreeNode node in parentNode.Nodes)
                {
                    if (node.Checked)
                    {
                        checkCount++;
                    }
                }
            }
            if (checkCount == 0)
            {
                CommonMsgDlg.WarnDlg("至少需要选择一个任务！");
                return;
            }

            // Ids are stored in tree order: group order, then task order within each group.
            this.SelectedTasks = new int[checkCount];//传递给后台的有效数组
            int i = 0;
            foreach (TreeNode parentNode in treeView1.Nodes)
            {
                foreach (TreeNode node in parentNode.Nodes)
                {
                    if (node.Checked)
                    {
                        this.SelectedTasks[i] = Convert.ToInt32(node.Tag);
                        i++;
                    }
                }
            }
            // Setting DialogResult.OK on the host form is what tells SelectModelGuid to go on with
            // the wizard.
            if (base.ParentForm != null)
            {
                base.ParentForm.DialogResult = DialogResult.OK;
                base.FormClose();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult.OK, which SelectModelGuid treats as a cancel.
            base.FormClose();
        }


        #endregion
    }
}
