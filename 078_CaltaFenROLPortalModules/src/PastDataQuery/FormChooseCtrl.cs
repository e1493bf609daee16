/*
 * Holds the page-side settings for the past-data form chooser, which is bound to the
 * FormChooseForm, FormTreeDataSet and FormChooseTree models. On the first request it copies
 * query-string values into its properties, filling in defaults when they are absent. It also
 * passes an optional domain name to the tree data set as a JavaScript array literal.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Common;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.Nep;
using CaltaFen.ROL.ModelDefine;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.Portal.Modules.Common;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [UsingModelsAttribute(typeof(FormChooseForm), typeof(FormTreeDataSet), typeof(FormChooseTree))]
    public partial class FormChooseCtrl : ModelUserControl
    {

        #region 校审控制文件参数
        /// <summary>
        /// 扩展域名的名字
        /// </summary>
        public string ExDomainsName { get; set; }

        /// <summary>
        /// 树展现过滤得的域名
        /// </summary>
        public string TreeDomains { get; set; }


        #endregion

        /// <summary>
        /// 步骤号
        /// </summary>
        public string StepNum { get; set; }
        /// <summary>
        /// 获取表单列表方式
        /// </summary>
        public string IsGetFormsByOut { get; set; }

        public string CallModuleTitle { get; set; }
        public string TaskId { get; set; }

        /// <summary>
        /// Empty until Page_Load runs, and it is reset on every request, postbacks included.
        /// </summary>
        protected string baseJsUrl = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Drops the application path when the site is at the root. With path "/" the result is
            // "/Modules/Formula/DataCheck/js"; with "/app" it becomes
            // "/app/Modules/Formula/DataCheck/js".
            baseJsUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/Modules/Formula/DataCheck/js";
            if (!IsPostBack)
            {
                if (Request.QueryString["Domains"] != null)
                {
                    //需扩展域名的域名
                    ExDomainsName = Server.UrlDecode(Request.QueryString["Domains"]);

                    // The decoded name is JavaScript-string-encoded and wrapped as a one-element
                    // array literal. For example, Domains=abc gives ['abc'].
                    FormTreeDataSet.Domains = "['" + System.Web.HttpUtility.JavaScriptStringEncode(ExDomainsName) + "']";
                }

                // Missing parameters get defaults instead of null: IsGetFormsByOut and
                // CallModuleTitle become "", StepNum and TaskId become "0".
                IsGetFormsByOut = Request.QueryString["IsGetFormsByOut"] ?? "";
                CallModuleTitle = Request.QueryString["CallModuleTitle"] ?? "";
                StepNum = Request.QueryString["StepNum"] ?? "0";
                TaskId = Request.QueryString["TaskId"] ?? "0";
            }
        }

    }
}
