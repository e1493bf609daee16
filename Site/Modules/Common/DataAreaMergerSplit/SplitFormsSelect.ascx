<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormsSelect" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SplitFormsModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormsSelect+SplitFormsModel, CaltaFen.ROL'}}">
  <input type="button" command="CheckAll" value="CheckAll" />
  <input type="button" command="ClearCheck" value="ClearCheck" />
  <input type="button" command="CheckOne" value="CheckOne" />
</div>
