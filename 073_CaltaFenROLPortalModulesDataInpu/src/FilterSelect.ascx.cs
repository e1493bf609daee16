/*
 * Renders the filter list control. The domain list is taken from the query string or the Domains
 * property, normalised to a JSON array string, and passed both to the list control and to an opt
 * attribute on the entry div. FilterSelectProvider holds the filter ID, code and formula text.
 */
using System;
using System.Web.Script.Serialization;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DefaultWebList))]
    public class FilterSelect : ModelUserControl
    {
        protected HtmlGenericControl MainEntryDiv;
        protected WebListControl Filter;

        /// <summary>
        /// 当前页面路径，用于注入脚本使用
        /// </summary>
        public string CurrentPath { get; set; }


        public string FilterId { get; set; }

        public string Domains { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A query-string value overrides any Domains set on the control; without one, the
            // property value is kept.
            if (Request.QueryString["Domains"] != null)
                Domains = Request.QueryString["Domains"] ?? "";
            Domains = NormalizeDomains(Domains);
            Filter.Domains = Domains;
            // The doubled braces are format escapes. For Domains ["DataInput"] the attribute is
            // {options:{ Domains:["DataInput"],ModelName:'FilterSelect'}}.
            MainEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'{1}'}}}}", Domains, "FilterSelect"));
            CurrentPath = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter");
        }

        private static string NormalizeDomains(string domains)
        {
            // An empty or null value is turned into "[]".
            if (string.IsNullOrEmpty(domains))
                return "[]";
            // Re-serialising always yields a JSON string array. Input that fails to parse, or the
            // literal null, becomes "[]".
            var serializer = new JavaScriptSerializer();
            string[] names;
            try
            {
                names = serializer.Deserialize<string[]>(domains);
            }
            catch (ArgumentException)
            {
                names = null;
            }
            catch (InvalidOperationException)
            {
                names = null;
            }
            return serializer.Serialize(names ?? new string[0]);
        }
    }

    /// <summary>
    /// 表单的ViewModel
    /// </summary>
    public class FilterSelectProvider : WebFromProvider, IFilterSelectProvider
    {
        #region 表单模型
        public string FilterId { get; set; }
        public string FloadCode { get; set; }
        public string FormulaStr { get; set; }
        #endregion
    }
}
