<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaTree" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'OperationWebTree',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.OperationWebTree, CaltaFen.ROL'}}"></div>
