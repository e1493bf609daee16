/*
 * Supports the analysis result form with a default entity that generates a result code, title and
 * time, a snapshot item built from it, a singleton factory for entities and ranges, the provider
 * holding form state, and the form itself. On first load the form fills the code, name, time and a
 * unit-range label from the provider's period and data area pairs. Buttons open a task-period
 * window or an entity picker. Their replies come back as MSGTaskSelect and MSGSelectEntitys
 * messages, which update the provider's pairs and unit selection and relabel the range.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;
using System.Linq;
using System;
using com.miletra.util;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.EntityTree.EntitySelect;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisTableEntityDefault : IAnalysisTableEntity
    {
        private const string ResultTitleConst = "结果名称";
        private const string RightAngleBrackets = ">";
        private const string LeftAngleBrackets = "<";
        private string _resultCode;

        /// <summary>
        /// Generates the code once per instance and caches it, so repeated calls, and
        /// GetResultTitle with an empty code, reuse the same value.
        /// </summary>
        public string GetResultCode()
        {
            if (string.IsNullOrEmpty(this._resultCode))
            {
                this._resultCode = OrderGenerator.NewStringOrder();
            }
            return this._resultCode;
        }

        /// <summary>
        /// Not cached: each call returns the current clock time.
        /// </summary>
        public DateTime GetAnalysisTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The title is the result-name label with the code in angle brackets, so code ABC gives
        /// the label followed by &lt;ABC&gt;.
        /// </summary>
        public string GetResultTitle(string resultCode)
        {
            string resultPart = resultCode;
            if (string.IsNullOrEmpty(resultCode))
            {
                resultPart = this.GetResultCode();
            }
            return Analysis.AnalysisTableEntityDefault.ResultTitleConst + Analysis.AnalysisTableEntityDefault.LeftAngleBrackets + resultPart + Analysis.AnalysisTableEntityDefault.RightAngleBrackets;
        }

        public string GetClassicDiameter()
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Snapshot of the default entity's values; its private _resultCode is a separate field from
    /// the base class's, so the base still holds its own cached code.
    /// </summary>
    public class AnalysisTableEntityItem : AnalysisTableEntityDefault
    {
        private string _resultCode;
        private DateTime _analysisTime;
        private string _resultTitle;
        private string _classicDiameter;

        public string ResultCode
        {
            get
            {
                return this._resultCode;
            }
        }

        public DateTime AnalysisTime
        {
            get
            {
                return this._analysisTime;
            }
        }

        public string ResultTitle
        {
            get
            {
                return this._resultTitle;
            }
        }

        public string ClassicDiameter
        {
            get
            {
                return this._classicDiameter;
            }
        }

        /// <summary>
        /// The code is generated first because the title is built from it; the time is taken once
        /// and stays fixed afterwards.
        /// </summary>
        public AnalysisTableEntityItem()
        {
            this._resultCode = this.GetResultCode();
            this._analysisTime = this.GetAnalysisTime();
            this._resultTitle = this.GetResultTitle(this._resultCode);
            this._classicDiameter = this.GetClassicDiameter();
        }

        public AnalysisTableEntityItem(string resultCode, DateTime analysisTime, string resultTitle, string classicDiameter)
        {
            this._resultCode = resultCode;
            this._analysisTime = analysisTime;
            this._resultTitle = resultTitle;
            this._classicDiameter = classicDiameter;
        }
    }


    public class AnalysisTableFactory
    {
        /// <summary>
        /// One shared instance created with the type; NewInstance always returns it, and the
        /// factory keeps no other state.
        /// </summary>
        private static AnalysisTableFactory _instance = new AnalysisTableFactory();

        public static AnalysisTableFactory NewInstance()
        {
            return _instance;
        }

        /// <summary>
        /// false gives an item whose values are fixed at construction; true gives the default
        /// entity, whose time changes on each call.
        /// </summary>
        public IAnalysisTableEntity NewInstanceTableEntity(bool isGetDefaultInstance)
        {
            if (!isGetDefaultInstance)
            {
                return new AnalysisTableEntityItem();
            }
            return new AnalysisTableEntityDefault();
        }

        public IAnalysisRange NewInstanceAnalysisRange(int taskId,IContext rolContext)
        {
            return new AnalysisRange(taskId, rolContext);
        }

        public IAnalysisRange NewInstanceAnalysisRange(int taskId, IContext rolContext, string period, string periodTitle, string dataAreaCode, string dataAreaTitle, List<string> entityKeys)
        {
            return new AnalysisRange(taskId, rolContext, period, periodTitle, dataAreaCode, dataAreaTitle, entityKeys);
        }
    }



    /// <summary>
    /// Per-form state bound to the page. PeriodInfo and DataAreaInfo are two-element pairs with the
    /// key or code at index 0 and the title at index 1, as written by OnTaskSelected and read by
    /// InitItems and the popup methods.
    /// </summary>
    public class AnalysisTableResultProvider : WebFromProvider, IAnalysisTableResultProvider, IWebFormProvider
    {
        /// <summary>
        /// 表格绑定的任务Id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 表格绑定的时期信息，包括KeyData和TitleName
        /// </summary>
        public string[] PeriodInfo { get; set; }

        /// <summary>
        /// 表格绑定的数据展开范围信息，包括AreaCode和TitleName
        /// </summary>
        public string[] DataAreaInfo { get; set; }

        /// <summary>
        /// 表格绑定的单位范围信息
        /// </summary>
        public string[] DwRangeInfo { get; set; }

        /// <summary>
        /// 可选的统计基准口径
        /// </summary>
        public string ClassicDiameterOptions { get; set; }

        /// <summary>
        /// 统计基准(口径)
        /// </summary>
        public string ClassicResult { get; set; }

        /// <summary>
        /// 分析范围
        /// </summary>
        public string txtAnalysisRange { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string txtRangeDesc { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string txtResultCode { get; set; }

        /// <summary>
        /// 分析时间
        /// </summary>
        public string txtAnalysisTime { get; set; }

        /// <summary>
        /// 结果名称
        /// </summary>
        public string txtResultName { get; set; }
        /// <summary>
        /// 提示框数据
        /// </summary>
        public string AlertMessage { get; set; }
    }


    [Model]
    public class AnalysisTableResultForm : WebForm<IAnalysisTableResultProvider>
    {
        private const string PeriodClick = "btnPeriod";
        private const string DataAreaClick = "btnDataArea";
        private const string DwClick = "btnDw";
        private const string PageClose = "PageClose";
        private const string CancelClick = "cancelClick";
        private const string OkClick = "okClick";

        public AnalysisTableResultForm(string name, ScopeCode scope) : base(name, scope)
        {

        }


        //加载页面
        public override void OnLoad(System.Web.HttpContext context)
        {
            // Registration runs on every load, postbacks included, while the initial values are
            // set only on the first load.
            this.Register<MSGSelectEntitys>(new MessageListener<MSGSelectEntitys>(this.OnEntityTreeSelect));
            this.Register<MSGTaskSelect>(new MessageListener<MSGTaskSelect>(this.OnTaskSelected));

            //第一次加载页面时显示初始化信息
            if (!IsPostBack)
            {
                this.InitItems();
            }
        }

        //初始化表格
        private void InitItems()
        {
            /*初始化表格数据里面存储的数据信息，包括分析范围*/
            IAnalysisTableEntity tableInfo = AnalysisTableFactory.NewInstance().NewInstanceTableEntity(false);
            // The code is read once and reused for the title, so the code and the name match.
            string resultCode = tableInfo.GetResultCode();
            this.Provider.txtResultCode = resultCode;
            this.Provider.txtResultName = tableInfo.GetResultTitle(resultCode);
            // The analysis time is shown to the minute.
            this.Provider.txtAnalysisTime = tableInfo.GetAnalysisTime().ToString("yyyy-MM-dd HH:mm");
            int taskId = Provider.TaskId;
            // PeriodInfo and DataAreaInfo must already hold two elements here or the indexing
            // throws; the entity keys are passed as null.
            IAnalysisRange defaultRange = AnalysisTableFactory.NewInstance().NewInstanceAnalysisRange(taskId,this.Context, Provider.PeriodInfo[0], Provider.PeriodInfo[1], Provider.DataAreaInfo[0], Provider.DataAreaInfo[1], null);
            // The description and the range text both get the same label.
            this.Provider.txtRangeDesc = defaultRange.GetDwPrint();
            this.Provider.txtAnalysisRange = defaultRange.GetDwPrint();
        }


        public override void Command()
        {
            // The period and data area buttons open the same task-period window; cancel, OK, close
            // and any unknown command do nothing here.
            switch (this.Provider.CommandName)
            {
                case AnalysisTableResultForm.PeriodClick:
                    this.PopTaskSelect();
                    break;
                case AnalysisTableResultForm.DataAreaClick:
                    this.PopTaskSelect();
                    break;
                case AnalysisTableResultForm.DwClick:
                    this.PopDwSelect();
                    break;
                case AnalysisTableResultForm.CancelClick:
                case AnalysisTableResultForm.OkClick:
                case AnalysisTableResultForm.PageClose:
                    break;
            }
        }

        /*时期 数据区域选择----任务设置*/
        public void PopTaskSelect()
        {
            // Passes the current period key, the data area code and AllowTaskModify=false; task 7
            // gives &taskId=7&periodKeyData=... after the Domains part.
            string urlPara = "&taskId=" + Provider.TaskId + "&periodKeyData=" + Provider.PeriodInfo[0] + "&dataAreaCode=" + Provider.DataAreaInfo[0]+"&AllowTaskModify=false";
            var url = "~/Modules/DataInput/DataInput/AnalysisTable/TaskPeriod.ascx?" + "Domains=['" + Domain.Id + "']" + urlPara;
            var wb = new WebWindowDefine("", ResolveControlUrl(url), true);
            wb.Width = 420;
            wb.Height = 225;
            wb.Buttons = "close";
            wb.Resizable = true;
            Domain.UserState["CreateType"] = 0;
            this.SendMessage(new MSGWindowOpen(wb));
        }

        /*时期 数据区域选择----任务设置*/
        void OnTaskSelected(object sender, MSGTaskSelect msg)
        {
            // The period key is null when the task has no period table. The pairs are rebuilt in
            // the order that InitItems and PopDwSelect read them.
            var periodKeyData = msg.HasPeriodTable ? msg.PeriodKeyData.ToString() : null;
            var periodTitle = msg.PeriodTitle;
            var dataAreaCode = msg.DataAreaCode;
            var dataAreaTitle = msg.DataAreaTitle;
            //保存到控件
            this.Provider.DataAreaInfo = new String[2] { dataAreaCode, dataAreaTitle };
            this.Provider.PeriodInfo = new String[2] { periodKeyData, periodTitle };
        }

        public void PopDwSelect()
        {
            #region 参数处理

            // 获取参数
            int taskId = Convert.ToInt32(this.Provider.TaskId);
            // PeriodInfo[0] must be a period key of the task; that period's end date becomes the
            // entity query version date, stored with DateTime.ToBinary.
            string period = this.Provider.PeriodInfo[0];

            //获取时期结束时间
            DateTime endDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            long versionDate = endDate.ToBinary();

            //获取实体定义Id
            int entityviewId = AnalysisConst.GetEntityViewDefine(taskId, this.Context).ID;
            //传递进去的默认选择项
            if (this.Provider.DwRangeInfo != null)
            {
                // The previous selection is handed to the picker through domain state only when
                // one exists.
                Domain.UserState["SelectEntitys_DefaultDatas"] = this.Provider.DwRangeInfo;
            }

            #endregion

            #region 实体选择窗口创建
            SelectEntitysUrl param = SelectEntitysUrl.CreateInstanceForEntityView(entityviewId, taskId);
            param.Domains = "['" + Domain.Id + "']";
            param.QueryVersionDate = versionDate;
            param.DisplayMode = 0;
            param.Period = period;

            var winDef = new WebWindowDefine("", ResolveControlUrl(param.GetSelectEntitysUrl()), true);

            Domain.UserState["CreateType"] = 0;
            winDef.Title = "实体选择";
            winDef.Width = 700;
            winDef.Height = 500;
            winDef.Buttons = "close";
            winDef.Modal = true;
            this.SendMessage(new MSGWindowOpen(winDef));
            #endregion
        }


        /*选择后设置取值范围显示*/
        void OnEntityTreeSelect(object sender, MSGSelectEntitys msg)
        {
            // Keeps the raw keys for the next PopDwSelect; SelectedEntityKeyDatas must not be
            // null, since ToList on null throws.
            this.Provider.DwRangeInfo = msg.SelectedEntityKeyDatas;//选中单位信息
            // A fresh range for the task takes the selected keys, and its GetDwPrint label
            // replaces both text fields.
            IAnalysisRange range = AnalysisTableFactory.NewInstance().NewInstanceAnalysisRange(Provider.TaskId,this.Context);
            range.DwRange = msg.SelectedEntityKeyDatas.ToList();//单位取值范围
            this.Provider.txtAnalysisRange = range.GetDwPrint();
            this.Provider.txtRangeDesc = range.GetDwPrint();
        }
    }
}
