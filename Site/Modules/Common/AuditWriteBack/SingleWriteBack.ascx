<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack.SingleWriteBack" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SingleWriteBackModel',ModelType:'CaltaFen.ROL.UI.Common.AuditWriteBack.SingleWriteBackModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>DataArea <input type="text" name="DataArea" /></label>
  <label>SchemeId <input type="text" name="SchemeId" /></label>
  <label><input type="checkbox" name="HasErrorFormulas" /> HasErrorFormulas</label>
  <label>InvokeModel <input type="text" name="InvokeModel" /></label>
  <label>EntityKey <input type="text" name="EntityKey" /></label>
  <label>EntityTitle <input type="text" name="EntityTitle" /></label>
  <label>Auditor <input type="text" name="Auditor" /></label>
  <label>AuditResult <input type="text" name="AuditResult" /></label>
  <label>OriginalValue <input type="text" name="OriginalValue" /></label>
  <label>RejectReason <input type="text" name="RejectReason" /></label>
  <label>SetErrorFmlsInfo <input type="text" name="SetErrorFmlsInfo" /></label>
  <input type="button" command="SaveData" value="SaveData" />
</div>
