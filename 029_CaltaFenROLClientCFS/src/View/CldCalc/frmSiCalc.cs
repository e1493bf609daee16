/*
 * Opens a maximized form for adjusting elimination entries of one company in a consolidation task,
 * and hosts a docked CttSIUserControl that does the actual work. Assigning CurrentCompanyNode is
 * what loads the data: it fetches the participating companies and the margin and main company
 * records from services. Because that setter reads TaskId, Period, DataArea and CldSysId, those
 * must be set first. On Load, the gathered values are copied into CfsUserControlBaseNew and into a
 * CttQueryArgs for the hosted control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.UI.Controls;
using System.Data;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class frmSi : CaltaFen.ROL.UI.Window.UIForm
    {
        /// <summary>
        /// Backing field; assigned last in the setter, after the dependent lookups have run.
        /// </summary>
        private CldCompanyModel _currentCompanyNode;
        /// <summary>
        /// 表示当前构造与任务相关联的怀担保公司信息实例
        /// </summary>
        private CldCompanyModel _marginCompInfo;
        public frmSi()
        {
            InitializeComponent();            
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 会计期间
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 被投资公司
        /// </summary>
        public string EntityId { get; set; }
        /// <summary>
        /// 表示当前构造与任务相关联的怀担保公司信息实例
        /// </summary>
        public CldCompanyModel MarginCompInfo
        {
            get
            {
                return this._marginCompInfo;
            }
        }
        /// <summary>
        /// 当前编辑的公司
        /// </summary>
        public CldCompanyModel CurrentCompanyNode
        {
            get
            {
                return _currentCompanyNode;
            }
            set
            {
                if (value != null)
                {
                    string companyCode = value.DWZDM;
                    
                    // The final -1 matches the CompVersionId of -1 that frmSi_Load later passes to
                    // the control.
                    CldCompanyModel[] cldCompanyArray = CaltaFen.ROL.Client.CFS.Task.Web_References.ManualCalcServiceNew.GetDefaultCompanyTree(companyCode, TaskId, Period, DataArea, -1);
                    if (cldCompanyArray != null && cldCompanyArray.Count() > 0)
                    {
                        // Drops entries whose name is empty and entries whose code ends in "01";
                        // for example "100101" is excluded and "100102" is kept.
                        this.JoinCldCompList = cldCompanyArray.Where(cldcompany => cldcompany.CompanyName != "" && cldcompany.DWZDM.EndsWith("01") == false).ToList();
                    }
                    else
                    {
                        // An empty list rather than null, so the control always receives a list.
                        this.JoinCldCompList = new List<CldCompanyModel>();
                    }
                    ICompanyQueryController controller = Proxy.GetInstance<ICompanyQueryController>();
                    var infos = controller.GetCompanyInfoByCode(TaskId, Period, DataArea, 0, CldSysId, companyCode);
                    if (infos.MarginCompany != null)
                    {
                        // Converts the service's margin company into the CldCompanyModel shape
                        // used by the rest of the form; a missing margin company clears any
                        // earlier value.
                        _marginCompInfo = new CldCompanyModel()
                        {
                            CompanyName = infos.MarginCompany.Title,
                            DWZDM = infos.MarginCompany.Code,
                            ParentDwzdm = infos.MarginCompany.ParentCode
                        };
                    }
                    else
                        _marginCompInfo = null;
                    // When no own-company record comes back, MainCompInfo keeps whatever it held
                    // before, unlike the margin company which is reset.
                    if (infos.SeftCompany != null)
                    {
                        MainCompInfo = infos.SeftCompany;
                    }
                }
                // A null value skips every lookup and only clears the node, leaving the list and
                // company infos unchanged.
                _currentCompanyNode = value;
            }
        }
        /// <summary>
        ///     合并体系ID
        /// </summary>
        public int CldSysId { get; set; }

        /// <summary>
        /// 报表所属主体所属关系
        /// </summary>
        public string DataArea { get; set; }


        public CldSystem CldSys { get; set; }
        public CfsCompany MainCompInfo { get; set; }
        /// <summary>
        /// 参与合并的公司
        /// </summary>
        public List<CldCompanyModel> JoinCldCompList { get; set; }
        private void frmSi_Load(object sender, EventArgs e)
        {
            // CfsUserControlBaseNew is accessed through its type name, so these values are static
            // and shared by every control reading them; they are set before the hosted control is
            // created.
            CfsUserControlBaseNew.TaskId = TaskId;
            CfsUserControlBaseNew.Period = Period;
            CfsUserControlBaseNew.DataArea = DataArea;
            CfsUserControlBaseNew.MainCompInfo = MainCompInfo != null ? MainCompInfo.Code : null;
            CfsUserControlBaseNew.MarginCompInfo = MarginCompInfo != null ? MarginCompInfo.DWZDM : null;
            CfsUserControlBaseNew.CldSysId = System.Convert.ToInt32(this.CldSysId);
            CfsUserControlBaseNew.CldSys = CldSys;
            // Dereferences the node directly, so CurrentCompanyNode must be assigned a non-null
            // company before the form loads.
            CfsUserControlBaseNew.CurrentCompanyNode = CurrentCompanyNode.DWZDM;

            CttSIUserControl cttSiControl = new CttSIUserControl();
            CttQueryArgs args = new CttQueryArgs();
            args.TaskID = TaskId;
            args.CurrentPeriod = Period;
            args.CldCompInfo = CurrentCompanyNode;
            args.CldSystemID = CldSysId.ToString();
            args.DataAreaCode = DataArea;
            if (MainCompInfo != null)
            {
                // The control expects CldCompanyModel, so the CfsCompany fields are mapped across;
                // MainCompInfo on args stays unset when no main company is known.
                args.MainCompInfo = new CldCompanyModel() { CompanyName = MainCompInfo.Title, DWZDM = MainCompInfo.Code, ParentDwzdm = MainCompInfo.ParentCode };
            }
            args.JoinCldCompList = JoinCldCompList;
            args.CompVersionId = -1;
            args.MarginCompInfo = MarginCompInfo;
            cttSiControl.QueryArgs = args;
            // Fills the client area, replacing any layout since the designer adds no other
            // controls.
            cttSiControl.Dock = DockStyle.Fill;
            this.Controls.Add(cttSiControl);
        }
    }
}
