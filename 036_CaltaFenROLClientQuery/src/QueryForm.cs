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

        private void QueryForm_Load(object sender, EventArgs e)
        {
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
