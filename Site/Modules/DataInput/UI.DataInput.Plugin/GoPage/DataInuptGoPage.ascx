<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptGoPage" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DataInuptGoPageModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptGoPageModel, CaltaFen.ROL'}}">
  <label>GoPage <input type="text" name="GoPage" /></label>
  <label>PageCount <input type="text" name="PageCount" /></label>
  <input type="button" command="ok" value="ok" />
</div>
