<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TargetDataArea" %>
<script type="text/javascript" src="<%= ResolveUrl("~/Modules/Common/DataAreaMergerSplit/Js/DataAreaMergerSplit.js") %>"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TargetDataAreaMModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TargetDataArea+TargetDataAreaMModel, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="IsCreateNew" /> IsCreateNew</label>
  <select class="targetdataarea"></select>
  <input type="text" class="newdataarea" />
  <input type="button" command="StartProcess" value="StartProcess" />
  <input type="button" command="ReStartProcess" value="ReStartProcess" />
  <input type="button" command="StatusChange" value="StatusChange" />
</div>
<h4><%= OptionTitle %></h4>
