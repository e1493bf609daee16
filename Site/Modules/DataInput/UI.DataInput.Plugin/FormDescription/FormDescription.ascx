<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FormDescription" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormDescriptionModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FormDescriptionModel, CaltaFen.ROL'}}">
  <label>FormDesc <input type="text" name="FormDesc" /></label>
  <input type="button" command="ok" value="ok" />
  <input type="button" command="cancel" value="cancel" />
</div>
