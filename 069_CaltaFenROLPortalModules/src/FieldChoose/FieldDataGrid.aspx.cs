/*
 * Hosts the field grid control with its survey tree dataset. On the first load it resolves the
 * GridOne control folder and hands the analysis domain to the dataset control. The parent control
 * sets that domain in its own Page_Load, which ASP.NET runs before this one.
 */
using System;
using CaltaFen.ROL.FormulaBuild.DataSet;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using FieldSurveyTree = CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldSurveyTree;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 字段树
    /// </summary>
    [UsingModels(typeof(FieldDataGrid), 
        typeof(FieldSurveyTreeDataSetModel),
        typeof(FieldPanelModel),
        typeof(FieldSurveyTree))]
    public class FieldTableGrid : ModelUserControl
    {
        protected WebDataSetControl FieldSurveyTreeDataSet;

        public string GridOneUrl { get; set; }

        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request; Domain is a plain property, so nothing is copied again on
            // postbacks.
            if (!IsPostBack)
            {
                GridOneUrl = ResolveUrl("~/Controls/GridOne/");
                FieldSurveyTreeDataSet.Domains = Domain;
            }
        }
    }
}
