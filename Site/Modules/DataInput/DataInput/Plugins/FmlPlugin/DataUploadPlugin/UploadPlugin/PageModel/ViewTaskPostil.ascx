<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.ViewTaskPostil" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ViewTaskPostilModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.ViewTaskPostil+ViewTaskPostilModel, CaltaFen.ROL'}}">
  <label>TaskPostil <input type="text" name="TaskPostil" /></label>
  <input type="button" command="ExportTaskPostil" value="ExportTaskPostil" />
</div>
