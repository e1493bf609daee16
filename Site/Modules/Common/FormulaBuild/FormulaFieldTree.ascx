<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaFieldTree" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'FormulaFieldTree',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaFieldTree, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaFieldForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaFieldForm, CaltaFen.ROL'}}"></div>
