<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.FormMergerSet" %>
<script type="text/javascript" src="<%= BaseJsUrl %>/DataAreaMergerSplit.js"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormMergerSetsModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.FormMergerSet+FormMergerSetsModel, CaltaFen.ROL'}}">
  <input type="button" command="AllNot" value="AllNot" />
  <input type="button" command="AllMerger" value="AllMerger" />
  <input type="button" command="AllIn" value="AllIn" />
</div>
