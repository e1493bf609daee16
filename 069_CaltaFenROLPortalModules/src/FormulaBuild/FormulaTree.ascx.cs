/*
 * User control that declares the operation tree model; FormulaBuildCtrl sets its DomainId to the
 * shared domain.
 */
using System;
using System.Web;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls.View;
using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(OperationWebTree))]
    public class FormulaTree : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public string DomainId { get; set; }


    }
}
