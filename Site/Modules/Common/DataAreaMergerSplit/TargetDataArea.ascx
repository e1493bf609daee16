<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TargetDataArea" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TargetDataAreaMModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TargetDataArea+TargetDataAreaMModel, CaltaFen.ROL'}}"></div>
<h4><%= OptionTitle %></h4>
