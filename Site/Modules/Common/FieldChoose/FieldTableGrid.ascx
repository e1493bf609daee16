<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FieldSurveyTreeDataSetModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldPanelModel',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldPanelModel, CaltaFen.ROL'}}">
  <label>SurveyShowMode <input type="text" name="SurveyShowMode" /></label>
  <label>SelectFormType <input type="text" name="SelectFormType" /></label>
  <label>SurveyFormType <input type="text" name="SurveyFormType" /></label>
  <label>ShowGridMode <input type="text" name="ShowGridMode" /></label>
  <label>SurveyFormGridHtml <input type="text" name="SurveyFormGridHtml" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
</div>
