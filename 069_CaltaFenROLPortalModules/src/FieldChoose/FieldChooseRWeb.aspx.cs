/*
 * Hosts the field-choose page as a portal module. On the first load it reads ShareDomain and
 * IsSingleChoose from the query string and substitutes defaults when they are absent. It then
 * pushes the domain into every child control and into the field data tree dataset, so all parts
 * work in one analysis domain. ASP.NET runs the children's Page_Load after this one, so they see
 * the domain during their own loads. IsSingleChoose stays a string flag for the markup.
 */
using System;
using CaltaFen.ROL.FormulaBuild.DataSet;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 统计字段选择rweb模块开发
    /// </summary>
    [UsingModels(typeof(FieldChooseForm),
        typeof(ROL.FormulaBuild.ModelDefine.Model.FieldDataTree),
        typeof(ROL.FormulaBuild.ModelDefine.DataSet.FieldDataTreeDataSet))]
    public class FieldChooseCtrl : global::Portal.API.Module
    {
        /// <summary>
        /// Bound by ASP.NET to markup controls whose IDs match these field names.
        /// </summary>
        protected WebDataSetControl FieldDataTreeDataSet;
        protected FieldShowDesForm FieldShowDesForm1;
        protected FieldTableTab FieldTableTab1;
        protected FieldTreeSelect FieldTreeSelect1;
        protected FieldTableGrid FieldTableGrid1;
        protected FieldBtnWebForm FieldBtnWebForm1;
        protected FieldChooseGridTable FieldChooseGridTable1;

        public string BaseUrl { get; set; }

        public string BaseCssUrl { get; set; }

        /// <summary>
        /// 共享域
        /// </summary>
        public string ShareDomain { get; set; }

        /// <summary>
        /// 是否为单选
        /// </summary>
        public string IsSingleChoose { get; set; }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request. Children needing Domain after a postback must keep it
            // themselves, as FieldChooseGridTable does through view state.
            if (!IsPostBack)
            {
                BaseUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
                BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");

                //存储当前传入的共享域
                ShareDomain = Request.QueryString["ShareDomain"];
                if (ShareDomain == null)
                {
                    // Only a missing parameter falls back to "Client"; an empty string is kept as
                    // given.
                    ShareDomain = "Client";
                }

                //存储当前是否是单选
                IsSingleChoose = Request.QueryString["IsSingleChoose"];
                if (IsSingleChoose == null)
                {
                    // A missing IsSingleChoose becomes "0".
                    IsSingleChoose = "0";
                }

                //treeView
                FieldTreeSelect1.Domain = ShareDomain;
                //tab
                FieldTableTab1.Domain = ShareDomain;
                //table
                FieldTableGrid1.Domain = ShareDomain;

                FieldShowDesForm1.Domain = ShareDomain;

                FieldDataTreeDataSet.Domains = ShareDomain;

                FieldBtnWebForm1.Domain = ShareDomain;

                FieldChooseGridTable1.Domain = ShareDomain;
            }
        }
    }
}
