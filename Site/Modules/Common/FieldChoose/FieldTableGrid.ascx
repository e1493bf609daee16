<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelName="FieldSurveyTreeDataSetModel" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FieldSurveyTreeDataSetModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldPanelModel',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FieldChoose.FieldPanelModel, CaltaFen.ROL'}}"></div>
