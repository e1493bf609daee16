<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.FormMergerSet" %>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'FormGridModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.FormGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormMergerSetsModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.FormMergerSet+FormMergerSetsModel, CaltaFen.ROL'}}"></div>
