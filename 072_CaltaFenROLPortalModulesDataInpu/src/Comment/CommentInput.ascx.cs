/*
 * Code-behind for a comment plugin user control that reads its settings from the request query
 * string and exposes them as public members. WorkItems turns a comma-separated list of alternating
 * work item ids and form ids into a JavaScript array literal, with ToScriptNumber deciding whether
 * each form id is written as a number or a string. The query-backed properties re-read the request
 * on each access, while BaseJsAddress stays null until Page_Load sets it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Common.Web;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report.Comment;

using CaltaFen.Library;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    /// <summary>
    /// 批注插件
    /// <remarks>
    /// 增加URL参数ShowMode，用来修改插件UI的显示模式。
    /// ShowMode使用数值模拟了二进制的模式，从右向左为01234。
    /// 0:标准模式，点击按钮后，表格直接在表单中展开
    /// 1:弹出窗口模式，点击按钮后，表格弹出窗口展示
    /// </remarks>
    /// </summary>
    
     [UsingModels(typeof(CommentGridModel), new Type[] {
         typeof (ToolSelectTBarModel),
         typeof(CommentModel)
     })]
    public partial class CommentInput : ModelUserControl
    {
        // Holds the resolved plugin script folder and is null until Page_Load runs.
        public string BaseJsAddress;

        /// <summary>
        /// ShowMode标准模式下，弹出layout window 出来的会调用这个来判断层次关系。 ConsensusInput也要有
        /// </summary>
        public string OperateName
        {
            // Falls back to "default" when the query string has no OperateName.
            get { return Request.QueryString["OperateName"] ?? "default"; }
        }


        /// <summary>
        /// 获取 WorkItems 标志串
        /// </summary>
        public string WorkItems
        {
            get
            {
                // The value must be present and hold pairs of work item id then form id; if it is
                // missing or ends in an unpaired id, this getter throws.
                string[] tempWorkItems = Request.QueryString["WorkItems"].Split(',');
                StringBuilder workitemStr = new StringBuilder();
                workitemStr.Append("[");
                // Steps two items at a time, so "a,1,b,2" yields
                // [{WorkItemId:'a',FormId:1},{WorkItemId:'b',FormId:2}].
                for (int i = 0; i < tempWorkItems.Length; i = i + 2)
                {
                    workitemStr.Append("{");
                    workitemStr.Append("WorkItemId:'" + HttpUtility.JavaScriptStringEncode(tempWorkItems[i]) + "'");
                    workitemStr.Append(",");
                    workitemStr.Append("FormId:" + ToScriptNumber(tempWorkItems[i + 1]) + "");
                    workitemStr.Append("}");
                    // Adds a separator only when another pair follows, so the last object has no
                    // trailing comma.
                    if (i < tempWorkItems.Length - 2)
                    {
                        workitemStr.Append(",");
                    }
                }
                workitemStr.Append("]");
                return workitemStr.ToString();
            }
        }

        private static string ToScriptNumber(string value)
        {
            double number;
            // Text that parses as an invariant-culture float is emitted as is, so "12" becomes the
            // number 12, while "x" becomes the quoted string "x".
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return HttpUtility.JavaScriptStringEncode(value, true);
        }

        /// <summary>
        /// 获取机构域信息
        /// <remarks>
        /// 获取机构域信息的用处是，基础单位可以看到自己下级单位的批注信息
        /// 而用加段的处于中等审核层次的用户，只能看到自己批注的数据
        /// 还有一种情况下，基础用户是看不到下级单位的批注信息的。
        /// 这是应为，批注时，可以批注多个组织下的报表。
        /// 所以批注时，发送消息，只需要发送关联的用户id，以及workitem
        /// 处理时，会加载用户信息，然后确定是否拥有权限处理
        /// 但是查询的时候，需要查询两种级别的数据。来自这个组织下的数据
        /// 和自己批注的数据。
        /// 域的定义会影响下述方法
        /// 1、EffectiveCorrectDatas
        /// 2、EffectiveCorrectDatasCount
        /// 3、GetCountByUser
        /// </remarks>
        /// </summary>
        public string Domain
        {
            // Returns null when Domain is absent.
            get { return Request.QueryString["Domain"]; }
        }

        /// <summary>
        /// 显示模式
        /// <remarks>
        /// ShowMode使用数值模拟了二进制的模式，从右向左为01234。
        /// 0:标准模式，点击按钮后，表格直接在表单中展开
        /// 1:弹出窗口模式，点击按钮后，表格弹出窗口展示
        /// </remarks>
        /// </summary>
        public int ShowMode
        {
            get
            {
                // A missing or empty value gives 0, the standard mode, and non-numeric text makes
                // int.Parse throw.
                return string.IsNullOrEmpty(Request.QueryString["ShowMode"]) ? 0 : int.Parse(Request.QueryString["ShowMode"]);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsAddress = ResolveUrl("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/");
        }
    }
}
