<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaInfoWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.Data.IWebDataSetModel" opt="{options:{ModelName:'OperationDataSet',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.OperationDataSet, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaInfoWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaInfoWebForm, CaltaFen.ROL'}}"></div>
