<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack.RejectReason" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'RejectReasonModel',ModelType:'CaltaFen.ROL.UI.Common.AuditWriteBack.RejectReasonModel, CaltaFen.ROL'}}">
  <label>EntityKey <input type="text" name="EntityKey" /></label>
</div>
