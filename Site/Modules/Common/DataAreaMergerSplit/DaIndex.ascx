<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DaIndex" %>
<script type="text/javascript" src="<%= BaseJsUrl %>/DataAreaMergerSplit.js"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DaIndexModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DaIndex+DaIndexModel, CaltaFen.ROL'}}"></div>
