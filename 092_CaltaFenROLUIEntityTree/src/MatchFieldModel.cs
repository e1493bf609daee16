/*
 * Shows a page that pairs each column header of an imported Excel file with a dropdown of system
 * fields and sends the user's mapping back as a message. OnLoad takes the two header arrays from
 * session and removes them, so each pair is used once. It then renders one table row per Excel
 * header through SetRows and SetOptions. Command forwards Provider.ReturnValue, or closes the
 * window with an alert when that value is empty.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.UI.EntityTree
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class MatchFieldModel : CaltaFen.ROL.UI.Controls.WebForm<IWhyMatchFieldProvider>
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            // A missing session entry becomes an empty array; with no Excel headers the page
            // renders no rows.
            Provider.ExcelFields = (string[])this.HttpContext.Session["excelFields"] ?? new string[] { };
            HttpContext.Session.Remove("excelFields");
            Provider.SysFields = (string[])this.HttpContext.Session["sysFields"] ?? new string[] { };
            HttpContext.Session.Remove("sysFields");
            Provider.FieldsHtml = this.SetRows(Provider.SysFields, Provider.ExcelFields);
            base.OnLoad(context);
        }

        public override void Command()
        {
            // Only the "Rvalue" command is handled; any other command name does nothing.
            if (Provider.CommandName == "Rvalue")
            {
                if (string.IsNullOrEmpty(Provider.ReturnValue))
                {
                    // An empty return value closes the MatchField window and shows an alert that
                    // the Excel format is wrong, without sending any message.
                    Domain.AfterScript += "$.ui.window.close('MatchField');jAlert('您导入的Excel格式不正确！');";
                    return;    
                }
                SendMessage(Provider.ReturnValue);
            }
        }

        private string SetOptions(IEnumerable<string> srcFields, string selectedId)
        {
            var sb = new StringBuilder();
            sb.Append("<option value='' style='color:#545454'>请选择</option>");
            foreach (string srcField in srcFields)
            {
                // System fields are expected as "id|title": the id becomes the option value and
                // the title its text, and an entry with no '|' makes index [1] throw
                // IndexOutOfRangeException. The option whose id equals the Excel header is
                // preselected, so a header that already matches a field id needs no choice.
                if (selectedId == srcField.Split('|')[0])
                {
                        sb.Append("<option value='" + HtmlText(srcField.Split('|')[0]) + "' selected='selected'>" + HtmlText(srcField.Split('|')[1]) + "</option>");
                }
                else
                {
                    sb.Append("<option value='" + HtmlText(srcField.Split('|')[0]) + "'>" + HtmlText(srcField.Split('|')[1]) + "</option>");
                }
            }
            return sb.ToString();
        }

        private string SetRows(IEnumerable<string> srcFields, IEnumerable<string> excelFields)
        {
            var sb = new StringBuilder();
            foreach (string excelField in excelFields)
            {
                if (srcFields != null)
                {
                    // The select element's id is the encoded Excel header text, and each header
                    // gets its own row.
                    var row = "<tr><td style='width:35%'>" + HtmlText(excelField) + "</td><td style='width:20%'>" +
                                    "<img src='" + ResolveUrl("~/Modules/Entity/EntityManage/image/arrow.jpg") + "'/></td><td style='width:45%'>" +
                                    "<select id='" + HtmlText(excelField) + "'>" + SetOptions(srcFields, excelField) + "</select></td></tr>";
                    sb.Append(row); 
                }
            }
            return sb.ToString();
        }

        private static string HtmlText(string value)
        {
            // Encodes HTML special characters and also single quotes, because the generated markup
            // puts values inside single-quoted attributes; null becomes an empty string.
            return System.Web.HttpUtility.HtmlEncode(value ?? string.Empty).Replace("'", "&#39;");
        }

    }


    /// <summary>
    /// Page state: the two header arrays filled in OnLoad, the generated rows in FieldsHtml, and
    /// the mapping posted back in ReturnValue.
    /// </summary>
    public class WhyMatchFieldProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IWhyMatchFieldProvider
    {
        public string ReturnValue { get; set; }
        public string[] ExcelFields { get; set; }
        public string[] SysFields { get; set; }
        public string FieldsHtml { get; set; }
    }


}
