<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FieldMappingImportLog" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MappingImportLogModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FieldMapping.MappingImportLogModel, CaltaFen.ROL'}}">
  <label>LogInfo <input type="text" name="LogInfo" /></label>
  <label>GuidInfo <input type="text" name="GuidInfo" /></label>
  <label>CloseWindow <input type="text" name="CloseWindow" /></label>
  <label>MappingType <input type="text" name="MappingType" /></label>
</div>
