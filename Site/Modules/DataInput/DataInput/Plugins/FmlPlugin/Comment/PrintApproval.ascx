<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.PrintApproval" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'PrintApprolModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.PrintApprolModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>EntityKey <input type="text" name="EntityKey" /></label>
  <label><input type="checkbox" name="HadPostBack" /> HadPostBack</label>
</div>
