<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaWebGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelName="FormulaSurveyTreeDataSetModel" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FormulaSurveyTreeDataSetModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaPanelModel',ModelType:'CaltaFen.ROL.FormulaBuild.Model.FormulaBuild.FormulaPanelModel, CaltaFen.ROL'}}"></div>
