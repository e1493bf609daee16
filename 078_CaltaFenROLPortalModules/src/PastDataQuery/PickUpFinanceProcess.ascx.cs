/*
 * Hosts the progress window shown while financial data is extracted and defines the messages that
 * drive it. On first load the model announces the window with ProcessOpenMsg. After that,
 * ProcessStatusMsg messages can disable its button or close it, and the cancel command sends
 * FinanceDataSaveMsg(false) before closing. FinanceDataExtractEndMsg and FinanceDataSaveMsg carry
 * values fixed at construction between models.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.JASON;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.UI.Model.Common;



namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [UsingModels(typeof(FinanceProcessModel))]
    public class PickUpFinanceProcess : ModelUserControl
    {
        protected WebFormControl FinanceProcess;

        protected void Page_Load(object sender, EventArgs e)
        {
            baseCssUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/App_Themes/" + (!string.IsNullOrEmpty(ThemeSetting.CurrentTheme.Name) ? ThemeSetting.CurrentTheme.Name : "default");
            // Domains defaults to DataInput when absent; the value is JavaScript-string-encoded
            // and wrapped as a one-element script array literal, so MyDomain becomes ['MyDomain'].
            this._Domains = Request.QueryString["Domains"] ?? "DataInput";
            this.FinanceProcess.Domains = "['" + HttpUtility.JavaScriptStringEncode(_Domains) + "']";
        }

        protected string baseCssUrl = "";

        protected string _Domains = "";

        #region IProcessProvider Members

        /// <summary>
        /// Setters run the quoted scripts on the client: SetNonEnable calls onButtonStatus and
        /// CloseProcess clicks the element marked closewindow, each only for a truthy value.
        /// </summary>
        [ModelProvider(typeof(FinanceProcessProvider))]
        public interface IFinanceProcessProvider:IWebFormProvider
        {
            /// <summary>
            /// 设置按钮不可用
            /// </summary>
            [ModelScriptSetter("if(value){this.onButtonStatus();}")]
            string SetNonEnable { set; }

            /// <summary>
            /// 关闭窗口
            /// </summary>
            [ModelScriptSetter("if(value){$(\"span[closewindow]\",this.entry).click();}")]
            string CloseProcess { set; }
        }
        #endregion

        public class FinanceProcessProvider : WebFromProvider,IFinanceProcessProvider
        {
            public string SetNonEnable{ get; set; }

            public string CloseProcess { get; set; }
        }
        #region FinanceProcessModel

        [Model]
        public class FinanceProcessModel : WebForm<IFinanceProcessProvider>
        {
            public FinanceProcessModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }
            public override void OnLoad(System.Web.HttpContext context)
            {
                // Registered on every load, postbacks included, so status messages reach this
                // model on any request.
                this.Register<ProcessStatusMsg>(ButtonStatus);

                if (!IsPostBack)
                {
                    // Sent only on the first load, not on postbacks.
                    this.SendMessage(new ProcessOpenMsg());                 
                }
            }

            public override void Command()
            {
                // The command name must match ProcessCancle exactly; FinanceDataSaveMsg(false)
                // marks that no data was saved before the window is told to close.
                if (Provider.CommandName.Equals("ProcessCancle"))
                {
                    this.SendMessage(new FinanceDataSaveMsg(false));
                    Provider.CloseProcess = "close";

                }
            }
            /// <summary>
            /// 取数过程中设置合并按钮是否可用和关闭合并窗口
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="msg"></param>
            private void ButtonStatus(object obj, ProcessStatusMsg msg)
            {
                // The two flags act independently, so one message may disable the button, close
                // the window, do both or do neither; nothing here re-enables the button.
                if(!msg.ButtonEnabled)
                {
                    Provider.SetNonEnable = "true";
                }
                if(msg.ProcessEnd)
                {
                    Provider.CloseProcess = "close";
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// 处理窗口进度条状态消息
    /// </summary>
    public class ProcessStatusMsg
    {
        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        public bool ButtonEnabled
        {
            get;
            private set;
        }

        public bool ProcessEnd
        {
            get;
            private set;
        }

        public ProcessStatusMsg(bool isEnabled, bool isEndProcess)
        {
            this.ButtonEnabled = isEnabled;
            this.ProcessEnd = isEndProcess;
        }
        
    }

    public class FinanceDataExtractEndMsg
    {
        public bool IsEnd
        {
            get;
            private set;
        }

        public object ExtracApi
        {
            get;
            private set;
        }

        public string ExpressResult
        {
            get;
            private set;
        }

        public bool IsBestrowData
        {
            get;
            private set;
        }


        /// <summary>
        /// All four values are fixed at construction; ExtracApi is typed as object, so receivers
        /// must cast it.
        /// </summary>
        public FinanceDataExtractEndMsg(bool isEnd, object extracApi, string expressResult, bool isBestrowData)
        {
            this.IsEnd = isEnd;
            this.ExtracApi = extracApi;
            this.ExpressResult = expressResult;
            this.IsBestrowData = isBestrowData;
           
        }
    }
    //用于判断向导是否已取数添加数据
    public class FinanceDataSaveMsg
    {
        public bool IsSave
        {
            get;
            private set;
        }

        public FinanceDataSaveMsg(bool isSave)
        {
            this.IsSave = isSave;
        }
    }
 
}
