<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.RecodeEntitySet" %>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'RecodeGridModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.RecodeGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'RecodeEntity',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.RecodeEntitySet+RecodeEntityModel, CaltaFen.ROL'}}"></div>
