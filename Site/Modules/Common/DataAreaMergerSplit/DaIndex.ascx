<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DaIndex" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DaIndexModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DaIndex+DaIndexModel, CaltaFen.ROL'}}"></div>
