/*
 * Shows the latest check results unit by unit, paged in an embedded browser, with the form's own
 * properties as the data exchanged with the ModelNCheckResultCtrl model. OnLoad sets IsQuery and
 * runs QueryCheckError, whose result is read back from CheckList. ShowEntities sets SelectEntitys
 * and EntityHtmlIndex, runs GetInfoByEntitys, then reads EntityHtmlCount and Html. The unit list
 * and both paging buttons go through ShowEntities, so SelectEntitys and EntityHtmlIndex always
 * describe the units and page on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.FmlRun.Check
{
    /// <summary>
    /// 审核结果查看窗口（客户端）：按任务、时期、数据分区、公式方案查出最近一次审核，
    /// 左侧列出单位，右侧显示所选单位的审核结果（模型 ModelNCheckResultCtrl，服务端 FormCheckResultModel）。
    /// </summary>
    public class CheckResultCtrl : UIForm
    {
        // value chosen here: 20 results a page, the page size FormCheckResultModel's comment works with
        private const int PageSize = 20;

        private IContainer components;
        private ProviderSource checkResultProvider;
        private ListBox lstEntity;
        private WebBrowser browser;
        private Panel plBottom;
        private Button btnPrev;
        private Button btnNext;
        private Label lblPage;

        /// <summary>
        /// entityKeys: 要查看的单位；entityTitles: 单位代码到名称；formulaId 为空时服务端取任务的第一个公式方案。
        /// </summary>
        public CheckResultCtrl(int taskId, string period, string dataAreaCode, string formulaId,
            List<string> entityKeys, Dictionary<string, string> entityTitles, List<string> userInfos)
        {
            InitializeComponent();
            TaskId = taskId;
            Period = period;
            DataAreaCode = dataAreaCode;
            FormulaId = formulaId;
            EntityKeys = entityKeys;
            UserInfos = userInfos;
            // PerPageHtmlCount goes to the model with the other properties and is also the divisor
            // of the page count, so it must stay above zero.
            PerPageHtmlCount = PageSize;
            foreach (string key in entityKeys)
            {
                string title;
                // Each item is a key-title pair shown through DisplayMember Value; a unit missing
                // from entityTitles is listed under its own code.
                lstEntity.Items.Add(new KeyValuePair<string, string>(key, entityTitles.TryGetValue(key, out title) ? title : key));
            }
        }

        #region Parameters

        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        /// <summary>公式方案Id，空串表示由服务端选定</summary>
        public string FormulaId { get; set; }
        public List<string> EntityKeys { get; set; }
        public List<string> UserInfos { get; set; }
        /// <summary>true：按上面的条件查审核记录</summary>
        public bool IsQuery { get; set; }
        /// <summary>审核记录：审核Guid("N") -> 描述，由 QueryCheckError 填入</summary>
        public Dictionary<string, string> CheckList { get; set; }
        public List<string> SelectEntitys { get; set; }
        public int EntityHtmlIndex { get; set; }
        public int EntityHtmlCount { get; set; }
        public int PerPageHtmlCount { get; set; }
        public string Html { get; set; }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IsQuery = true;
            Action("ModelNCheckResultCtrl.QueryCheckError");
            // An empty or missing CheckList leaves the unit list disabled and the browser blank,
            // so no result page is requested.
            if (CheckList == null || CheckList.Count == 0)
            {
                CaltaFen.CommonControl.CommonMsgDlg.MsgDlg("没有找到审核结果。");
                lstEntity.Enabled = false;
                return;
            }
            // The first view covers all units at once, passed as a copy so SelectEntitys does not
            // share the EntityKeys list.
            ShowEntities(new List<string>(EntityKeys), 1);
        }

        /// <summary>
        /// 取给定单位的第 pageIndex 页审核结果（从1起）并显示。
        /// </summary>
        private void ShowEntities(List<string> entityKeys, int pageIndex)
        {
            // Both values are set before the action runs, since they are among the properties
            // bound to the model.
            SelectEntitys = entityKeys;
            EntityHtmlIndex = pageIndex;
            try
            {
                CaltaFen.CommonControl.ShowGIFProc.Start(string.Empty, "系统正在处理当前请求，请稍候");
                Action("ModelNCheckResultCtrl.GetInfoByEntitys");
            }
            finally
            {
                // Activate returns focus to this form after the wait indicator, and runs even when
                // the action throws.
                this.Activate();
                CaltaFen.CommonControl.ShowGIFProc.End();
            }
            // Ceiling division: 45 results at 20 a page give (45 + 19) / 20 = 3 pages; 0 results
            // still give 1 page, so the label never reads 0.
            int pageCount = Math.Max(1, (EntityHtmlCount + PerPageHtmlCount - 1) / PerPageHtmlCount);
            lblPage.Text = string.Format("第{0}/{1}页", EntityHtmlIndex, pageCount);
            btnPrev.Enabled = EntityHtmlIndex > 1;
            btnNext.Enabled = EntityHtmlIndex < pageCount;
            browser.DocumentText = Html ?? string.Empty;
        }

        private void lstEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstEntity.SelectedItem == null)
            {
                return;
            }
            ShowEntities(new List<string> { ((KeyValuePair<string, string>)lstEntity.SelectedItem).Key }, 1);
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            // Reached only while btnPrev is enabled, that is on page 2 or later, so the page index
            // stays at 1 or above.
            ShowEntities(SelectEntitys, EntityHtmlIndex - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            ShowEntities(SelectEntitys, EntityHtmlIndex + 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            checkResultProvider = new ProviderSource(components);
            string[] members = { "TaskId", "Period", "DataAreaCode", "FormulaId", "EntityKeys", "UserInfos", "IsQuery",
                "CheckList", "SelectEntitys", "EntityHtmlIndex", "EntityHtmlCount", "PerPageHtmlCount", "Html" };
            foreach (string member in members)
            {
                PropertyBinding binding = new PropertyBinding();
                binding.Control = this;
                binding.Member = member;
                binding.Name = member;
                checkResultProvider.Bindings.Add(binding);
            }
            checkResultProvider.CanSetNull = false;

            lstEntity = new ListBox();
            browser = new WebBrowser();
            plBottom = new Panel();
            btnPrev = new Button();
            btnNext = new Button();
            lblPage = new Label();
            SuspendLayout();

            lstEntity.Dock = DockStyle.Left;
            lstEntity.Width = 180;
            lstEntity.DisplayMember = "Value";
            lstEntity.SelectedIndexChanged += lstEntity_SelectedIndexChanged;

            browser.Dock = DockStyle.Fill;

            btnPrev.Text = "上一页";
            btnPrev.Dock = DockStyle.Right;
            btnPrev.Click += btnPrev_Click;
            btnNext.Text = "下一页";
            btnNext.Dock = DockStyle.Right;
            btnNext.Click += btnNext_Click;
            lblPage.Dock = DockStyle.Fill;
            lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            plBottom.Dock = DockStyle.Bottom;
            plBottom.Height = 28;
            plBottom.Controls.Add(lblPage);
            plBottom.Controls.Add(btnPrev);
            plBottom.Controls.Add(btnNext);

            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine.IsPostBack = false;
            modelDefine.ModelType = "ModelTCheckResultCtrl";
            modelDefine.Name = "ModelNCheckResultCtrl";
            modelDefine.Provider = checkResultProvider;
            modelDefine.ProviderType = "UI.CS.CheckResult.Provider";
            modelDefine.References = null;
            modelDefine.State = ModelStateCode.Browse;
            Models.Add(modelDefine);

            ClientSize = new System.Drawing.Size(800, 560);
            Controls.Add(browser);
            Controls.Add(lstEntity);
            Controls.Add(plBottom);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "审核结果查看";
            Name = "CheckResultCtrl";
            ResumeLayout(false);
        }
    }
}
