<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImportConfig" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImportConfig+FormModel, CaltaFen.ROL'}}">
  <input type="button" command="Insert" value="Insert" />
</div>
