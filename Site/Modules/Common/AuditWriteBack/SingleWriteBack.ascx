<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack.SingleWriteBack" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SingleWriteBackModel',ModelType:'CaltaFen.ROL.UI.Common.AuditWriteBack.SingleWriteBackModel, CaltaFen.ROL'}}"></div>
