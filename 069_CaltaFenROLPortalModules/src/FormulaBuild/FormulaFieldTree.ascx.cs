/*
 * User control that declares the formula field tree and field form models and exposes DomainId,
 * which FormulaBuildCtrl fills with its shared domain.
 */
using System;
using System.Web;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;
using CaltaFen.ROL.UI.Common.FormSelect.CommonQuery.DataSet;
using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaFieldTree), typeof(FormulaFieldForm))]
    public class FormulaFieldTree : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string DomainId { get; set; }
    }
}
