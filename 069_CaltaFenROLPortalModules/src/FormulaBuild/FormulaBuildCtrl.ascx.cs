/*
 * Formula builder user control. On every request, postbacks included, it resolves its script and
 * style folders and reads ShareDomain, IsSurveyFormula and IsRunTime from the query string. It
 * then puts every child data set and control into the ShareDomain model domain so that they all
 * work against one set of models.
 */
using System;
using System.Web;
using System.Web.Security;
using Portal.API;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;
using CaltaFen.ROL.UI.Common.FormSelect.CommonQuery.DataSet;
using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(FormulaFieldDataSet), typeof(FormulaBuildWebForm), typeof(FormulaOptionWebForm), 
        typeof(OperationDataSet))]
    public class FormulaBuildCtrl : Module
    {
        protected WebWindowManager WebWindowManager1;

        protected WebDataSetControl FormulaFieldTreeDataSet;

        protected WebDataSetControl OperationDataSet;

        protected FormulaInfoWebForm FormulaInfoWebForm1;

        protected PeriodChooseWebForm PeriodChooseWebForm1;

        protected ShowDesStyleWebForm ShowDesStyleWebForm2;

        protected FormWebTab FormWebTab2;

        protected FormulaFieldTree FormulaFieldTree1;

        protected FormulaWebGrid FormulaWebGrid1;

        protected FormulaTree FormulaTree2;

        protected void Page_Load(object sender, EventArgs e)
        {
            {
                BaseJsUrl = ResolveUrl("~/Modules/Common/FormulaBuild/js/");
                BaseCssUrl = ResolveUrl("~/App_Themes/Default/Formula/");

                ShareDomain = Request.QueryString["ShareDomain"];
                // Missing flags fall back to string defaults: "0" for the survey flag and "true"
                // for run time.
                IsSurveyFormula = Request.QueryString["IsSurveyFormula"] ?? "0";
                IsRunTime = Request.QueryString["IsRunTime"] ?? "true";
                // Without ShareDomain in the URL, all child controls join the domain "Client".
                if (ShareDomain == null) {
                    ShareDomain = "Client";
                }
                // Data sets receive the domain through Domains; the child user controls receive it
                // through DomainId.
                FormulaFieldTreeDataSet.Domains = ShareDomain;
                OperationDataSet.Domains = ShareDomain;
                FormulaInfoWebForm1.DomainId = ShareDomain;
                PeriodChooseWebForm1.DomainId = ShareDomain;
                ShowDesStyleWebForm2.DomainId = ShareDomain;
                FormWebTab2.DomainId = ShareDomain;
                FormulaFieldTree1.DomainId = ShareDomain;
                FormulaWebGrid1.DomainId = ShareDomain;
                FormulaTree2.DomainId = ShareDomain;
            }
        }

        public string BaseCssUrl { get; set; }

        public string BaseJsUrl { get; set; }

        public string ShareDomain { get; set; }

        public string IsSurveyFormula { get; set; }

        public string IsRunTime { get; set; }
    }
}
