<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TargetDataArea" %>
<h4><%= OptionTitle %></h4>
