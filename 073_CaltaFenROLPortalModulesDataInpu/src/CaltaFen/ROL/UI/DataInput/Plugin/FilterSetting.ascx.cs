/*
 * Reads the Domains query parameter, hands it to the settings grid, and writes it into the
 * container's opt attribute as a script options object with ModelName 'FilterSetting'.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Portal.Modules.DataInput;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// FilterSetting 的摘要说明
    /// </summary>
    [UsingModels(typeof(FilterSettingGridModel))]
    public partial class FilterSetting : ModelUserControl
    {
        public string Domains
        {
            get;
            set;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing parameter becomes an empty string, so the grid and the attribute both
            // receive a non-null value.
            this.Domains = this.Request.QueryString["Domains"] == null ? "" : this.Request.QueryString["Domains"];
            this.FilterSettingGrid.Domains = Domains;
            // Missing Domains is emitted as an empty array so the options object stays valid.
            FilterSettingDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'FilterSetting'}}}}", string.IsNullOrEmpty(Domains) ? "[]" : ToScriptArray(Domains)));
        }

        /// <summary>
        /// Accepts a list with or without outer brackets and with single, double or no quotes, and
        /// rebuilds it as a script array of escaped, double-quoted strings. For example, ['a', "b"]
        /// becomes ["a","b"].
        /// </summary>
        private static string ToScriptArray(string domains)
        {
            if (string.IsNullOrEmpty(domains))
            {
                return domains;
            }
            string text = domains.Trim();
            if (text.StartsWith("[") && text.EndsWith("]"))
            {
                // Only one pair of outer brackets is removed; brackets inside items stay in the
                // values.
                text = text.Substring(1, text.Length - 2);
            }
            List<string> items = new List<string>();
            foreach (string part in text.Split(','))
            {
                string item = part.Trim().Trim('\'', '"');
                // Blank entries, such as those left by stray commas, are dropped, so [,] turns
                // into [].
                if (item.Length > 0)
                {
                    items.Add(HttpUtility.JavaScriptStringEncode(item, true));
                }
            }
            return "[" + string.Join(",", items) + "]";
        }
    }

}
