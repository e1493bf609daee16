<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FieldMappingImportLog" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MappingImportLogModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FieldMapping.MappingImportLogModel, CaltaFen.ROL'}}"></div>
