/*
 * User control that declares the operation data set and formula info form models; FormulaBuildCtrl
 * sets its DomainId to the shared domain.
 */
using System;
using System.Web;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.OperationDataSet), typeof(CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaInfoWebForm))]
    public class FormulaInfoWebForm : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string DomainId { get; set; }
    }

}
