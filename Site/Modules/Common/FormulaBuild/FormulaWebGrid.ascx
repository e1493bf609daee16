<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaWebGrid" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FieldSurveyTreeDataSet" runat="server" ModelName="FormulaSurveyTreeDataSetModel" ModelType="CaltaFen.ROL.FormulaBuild.DataSet.FormulaSurveyTreeDataSetModel, CaltaFen.ROL" />
