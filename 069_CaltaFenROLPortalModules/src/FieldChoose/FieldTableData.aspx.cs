/*
 * Groups the field tab and field grid controls. Each load resolves the style and script folders
 * and passes its own Domain down to both children.
 */
using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    public class FieldTableData : ModelUserControl
    {
        protected FieldTableTab FieldTableTab1;
        protected FieldTableGrid FieldTableGrid1;

        public string BaseCssUrl { get; set; }

        public string BassJsUrl { get; set; }

        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
            BassJsUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");

            // The children's Page_Load runs after this one, so they see the domain in time.
            FieldTableTab1.Domain = Domain;
            FieldTableGrid1.Domain = Domain;
        }
    }
}
