/*
 * Lets the user choose exactly one formula scheme from the list the model supplies. Init runs the
 * Init model action, which works through the FormulaList and TaskId bindings, then rebuilds the
 * available list and restores an earlier choice when IsSelected is set and FormulaSchemeId is
 * still in FormulaList. Buttons and double-clicks move one item into or out of the result list,
 * keeping lstResult, ResultListHash, FormulaSchemeId and IsSelected in step. FormulaSchemeId is -1
 * whenever nothing is chosen.
 */
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.Window;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    ///  公式方案选择
    /// </summary>
    public partial class FormulaThemeSelect : UIControl
    {
        #region 属性
        /// <summary>
        /// Scheme id to display name, bound for the model; each entry becomes a ListBoxItem with
        /// the id as Name.
        /// </summary>
        public Dictionary<int, string> FormulaList { get; set; }

        public int TaskId { get; set; }

        /// <summary>
        /// Chosen scheme id, or -1 when none is chosen.
        /// </summary>
        public int FormulaSchemeId { get; set; }

        /// <summary>
        /// Together with FormulaSchemeId, lets Reload restore the previous choice.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Mirrors lstResult keyed by the id string; it holds at most one entry.
        /// </summary>
        private Dictionary<string, string> ResultListHash { get; set; }
        #endregion

        #region 构造函数
        public FormulaThemeSelect()
        {
            InitializeComponent();
            // 事件初始化
            this.InitEvent();
        }
        #endregion

        #region 事件处理相关
        private void InitEvent()
        {
            this.btnSelect.Click += this.btnSelect_Click;
            this.btnDelete.Click += this.btnDelete_Click;
            this.lstFormulaList.MouseDoubleClick += this.lstFormulaList_MouseDoubleClick;
            this.lstFormulaList.SelectedIndexChanged += this.lstFormulaList_SelectedIndexChanged;
            this.lstResult.MouseDoubleClick += this.lstResult_MouseDoubleClick;
            this.lstResult.SelectedIndexChanged += this.lstResult_SelectedIndexChanged;
        }

        /// <summary>
        /// The action must run first, because the lists are rebuilt from the FormulaList it leaves
        /// behind.
        /// </summary>
        private void Init()
        {
            this.Action("ModelNFormulaSelect.Init");

            this.lstFormulaList.BeginUpdate();
            this.lstResult.BeginUpdate();
             
            try
            {
                this.lstResult.Items.Clear();
                this.lstFormulaList.Items.Clear();
                if (this.ResultListHash == null)
                    this.ResultListHash = new Dictionary<string, string>();
                else
                    this.ResultListHash.Clear();
                // With no schemes, the user is warned about missing permissions and the selection
                // stays empty.
                if (this.FormulaList == null || this.FormulaList.Count == 0)
                {
                    this.lblFormulaList.Text = "可选公式方案0个";
                    this.FormulaSchemeId = -1;

                    CommonMsgDlg.WarnDlg("用户对所有公式方案没有权限，请修改权限后再进行操作。");
                    return;
                }

                foreach (var item in this.FormulaList)
                {
                    this.lstFormulaList.Items.Add(new ListBoxItem(item.Key.ToString(), item.Value));
                }
                this.lblFormulaList.Text = string.Format("可选公式方案{0}个", this.FormulaList.Count);

                // The earlier choice is kept only if its id still appears, e.g. id 5 survives a
                // reload only when FormulaList still has key 5.
                if (this.IsSelected)
                {
                    if (this.FormulaList.ContainsKey(this.FormulaSchemeId))
                    {
                        this.ResultListHash.Add(this.FormulaSchemeId.ToString(), this.FormulaList[this.FormulaSchemeId]);
                        this.lstResult.Items.Add(new ListBoxItem(this.FormulaSchemeId.ToString(), this.FormulaList[this.FormulaSchemeId]));
                    }
                    else
                    {
                        this.IsSelected = false;
                        this.FormulaSchemeId = -1;
                    }
                }
                else
                {
                    this.FormulaSchemeId = -1;
                }

                // Called by hand so the buttons' Enabled state matches the rebuilt lists.
                this.lstFormulaList_SelectedIndexChanged(this.lstFormulaList, new EventArgs());
                this.lstResult_SelectedIndexChanged(this.lstResult, new EventArgs());
            }
            finally
            {
                lstFormulaList.EndUpdate();
                lstResult.EndUpdate();
            }
        }
        /// <summary>
        /// Selecting an item already chosen does nothing; any other item replaces the current
        /// choice.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            this.lstResult.BeginUpdate();
            try
            {
                if (this.lstFormulaList.SelectedIndex > -1)
                {
                    ListBoxItem selectitem = (ListBoxItem)this.lstFormulaList.SelectedItem;
                    if (!this.ResultListHash.ContainsKey(selectitem.Name))
                    {
                        // 只允许选择一个公式方案，先清除已选项
                        if (this.lstResult.Items.Count > 0)
                        {
                            this.lstResult.Items.Clear();
                            this.ResultListHash.Clear();
                        }

                        this.ResultListHash.Add(selectitem.Name, selectitem.Text);
                        this.lstResult.Items.Add(selectitem);
                        // The id comes back from the item Name, e.g. Name "5" sets FormulaSchemeId
                        // to 5.
                        this.FormulaSchemeId = Convert.ToInt32(selectitem.Name);
                        // 选中状态
                        this.IsSelected = true;
                    }
                }
                else
                {
                    CommonMsgDlg.MsgDlg("请选择公式方案。");
                }
            }
            finally
            {
                this.lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// Removing the single chosen item leaves no choice, hence -1.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            this.lstResult.BeginUpdate();
            try
            {
                if (this.lstResult.SelectedIndex > -1)
                {
                    ListBoxItem selectitem = (ListBoxItem)this.lstResult.SelectedItem;
                    if (this.ResultListHash.ContainsKey(selectitem.Name))
                    {
                        this.ResultListHash.Remove(selectitem.Name);
                        this.lstResult.Items.Remove(selectitem);
                        // 设置未选中状态
                        this.IsSelected = false;
                        this.FormulaSchemeId = -1;
                    }
                }
                else
                {
                    CommonMsgDlg.MsgDlg("请选择需要删除的公式方案。");
                }
            }
            finally
            {
                this.lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// Reload calls this, so each reload reruns the model action and rebuilds both lists.
        /// </summary>
        private void FormulaSelect_Load(object sender, EventArgs e)
        {
            this.Init();
            if (this.ResultListHash == null)
            {
                this.ResultListHash = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// 页面重新加载
        /// </summary>
        public void Reload()
        {
            this.FormulaSelect_Load(this, new EventArgs());
        }
        /// <summary>
        /// Same as the Select button, but does nothing when no item is selected.
        /// </summary>
        private void lstFormulaList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.lstResult.BeginUpdate();
            try
            {
                if (this.lstFormulaList.SelectedIndex > -1)
                {
                    ListBoxItem selectitem = (ListBoxItem)this.lstFormulaList.SelectedItem;
                    if (!this.ResultListHash.ContainsKey(selectitem.Name))
                    {

                        // 只允许选择一个公式方案，先清除已选项
                        if (this.lstResult.Items.Count > 0)
                        {
                            this.lstResult.Items.Clear();
                            this.ResultListHash.Clear();
                        }

                        this.ResultListHash.Add(selectitem.Name, selectitem.Text);
                        this.lstResult.Items.Add(selectitem);
                        this.FormulaSchemeId = Convert.ToInt32(selectitem.Name);
                        // 选中状态
                        this.IsSelected = true;
                    }
                }
            }
            finally
            {
                this.lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// Same as the Delete button, without the prompt when nothing is selected.
        /// </summary>
        private void lstResult_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.lstResult.BeginUpdate();
            try
            {
                if (this.lstResult.SelectedIndex > -1)
                {
                    ListBoxItem selectitem = (ListBoxItem)this.lstResult.SelectedItem;
                    if (this.ResultListHash.ContainsKey(selectitem.Name))
                    {
                        this.ResultListHash.Remove(selectitem.Name);
                        this.lstResult.Items.Remove(selectitem);
                        // 设置未选中状态
                        this.IsSelected = false;
                        this.FormulaSchemeId = -1;
                    }
                }
            }
            finally
            {
                this.lstResult.EndUpdate();
            }
        }

        /// <summary>
        /// Select is usable only while an available item is highlighted.
        /// </summary>
        private void lstFormulaList_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSelect.Enabled = lstFormulaList.SelectedIndex != -1;
        }

        /// <summary>
        /// Delete is usable only while a chosen item is highlighted.
        /// </summary>
        private void lstResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnDelete.Enabled = lstResult.SelectedIndex != -1;
        }
        #endregion


    }
}
