/*
 * Hosts the grid, formula panel, field survey tree and tree data set models. On first load it
 * passes the GridOne folder URL and hands DomainId to the data set control.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(
       typeof(CaltaFen.ROL.FormulaBuild.ModelDefine.Model.TableDataWebGrid),
       typeof(CaltaFen.ROL.FormulaBuild.Model.FormulaBuild.FormulaPanelModel),
       typeof(CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldSurveyTree),
       typeof(CaltaFen.ROL.FormulaBuild.DataSet.FormulaSurveyTreeDataSetModel)
    )]
    public partial class FormulaWebGrid : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebDataSetControl FieldSurveyTreeDataSet;

        public string GridOneUrl { get; set; }
        public string DomainId { get; set; } 

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                GridOneUrl = ResolveUrl("~/Controls/GridOne/");
                // Set only on first load, so a DomainId assigned on a postback does not reach the
                // data set.
                FieldSurveyTreeDataSet.Domains = DomainId; 
            }
        }
    }
}
