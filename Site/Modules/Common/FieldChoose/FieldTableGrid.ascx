<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FieldSurveyTreeDataSetModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'FieldDataGrid',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldDataGrid, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldPanelModel',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldPanelModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'FieldSurveyTree',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldSurveyTree, CaltaFen.ROL'}}"></div>
