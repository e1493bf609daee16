/*
 * Splits the window into a query template tree on the left and a query panel on the right. The
 * tree is loaded once: either explicitly through SetQueryTreeFunType, or by the Load handler with
 * the current FunType if that was not called first. SetNewModalProperty replaces whatever the
 * right panel holds with a new QueryDataCtrl for one query block and records the period.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Query;
using CaltaFen.ROL.Client.Query.TempletTree;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Registory;

// 主界面的"simplequery"菜单（以及"custominput"，FunType为1）打开的查询窗口
[assembly: Window("simplequery", typeof(QueryForm))]

namespace CaltaFen.ROL.Client.Query
{
    /// <summary>
    /// 查询窗口：左边是查询模板树，模板按功能类型(FunType)加载
    /// </summary>
    public class QueryForm : UIForm
    {
        private QueryTempletTree queryTempletTree;
        private SplitContainer splitContainer;
        /// <summary>
        /// Set once the tree is initialised, so the Load handler does not load it a second time.
        /// </summary>
        private bool _treeLoaded;

        /// <summary>
        /// 功能类型：查询设置为1，统计本表为2，统计跨表为4
        /// </summary>
        public int FunType { get; set; }

        public QueryForm()
        {
            InitializeComponent();
            Load += QueryForm_Load;
        }

        /// <summary>
        /// 按功能类型加载查询模板树
        /// </summary>
        public void SetQueryTreeFunType(int funType)
        {
            queryTempletTree.Init(false, funType);
            _treeLoaded = true;
        }

        /// <summary>
        /// 新建查询模板时的时期
        /// </summary>
        public string Period { get; private set; }

        /// <summary>
        /// 以给定的查询块新建一个(未保存的)查询模板并显示在右边：任务组、条件表达式、时期
        /// </summary>
        public void SetNewModalProperty(CaltaFen.ROL.UI.QueryPanel.Common.QueryBlockItem queryBlockItem, int[] taskIds, string condition, string period)
        {
            var queryDataCtrl = new QueryDataCtrl();
            queryDataCtrl.Dock = DockStyle.Fill;
            queryDataCtrl.ModalId = 0;
            queryDataCtrl.FunType = FunType;
            queryDataCtrl.QueryItems = new System.Collections.Generic.List<CaltaFen.ROL.UI.QueryPanel.Common.QueryBlockItem> { queryBlockItem };
            // The only block sits at index 0 of the one-item QueryItems list, so the current index
            // must be 0.
            queryDataCtrl.CurrentQueryIndex = 0;
            queryDataCtrl.QueryItemInfo = new CaltaFen.ROL.Query.QueryInfo
            {
                TaskIds = taskIds,
                Range = CaltaFen.ROL.Query.QueryInfo.joinIntArray(";", taskIds),
                Condition = condition
            };
            Period = period;
            // Clearing first keeps exactly one query control in the right panel.
            splitContainer.Panel2.Controls.Clear();
            splitContainer.Panel2.Controls.Add(queryDataCtrl);
        }

        private void QueryForm_Load(object sender, EventArgs e)
        {
            // Skipped in design mode and when SetQueryTreeFunType has already run.
            if (!DesignMode && !_treeLoaded)
            {
                SetQueryTreeFunType(FunType);
            }
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.queryTempletTree = new QueryTempletTree();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.queryTempletTree);
            this.splitContainer.SplitterDistance = 220;
            // 
            // queryTempletTree
            // 
            this.queryTempletTree.Dock = DockStyle.Fill;
            this.queryTempletTree.Name = "queryTempletTree";
            // 
            // QueryForm
            // 
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.splitContainer);
            this.Name = "QueryForm";
            this.Text = "查询";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
