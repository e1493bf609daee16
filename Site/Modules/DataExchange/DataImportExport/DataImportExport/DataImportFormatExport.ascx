<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImportFormatExport" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImportFormatExport+FormModel, CaltaFen.ROL'}}">
  <label>UserName <input type="text" name="UserName" /></label>
  <input type="button" command="Insert" value="Insert" />
</div>
