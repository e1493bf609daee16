<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack.WriteBackRecord" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="AuditWriteBackGrid" runat="server" ModelType="CaltaFen.ROL.UI.Common.AuditWriteBack.AuditWriteBackGridModel, CaltaFen.ROL" />
<rol:WebFormControl ID="WriteBackRecord" runat="server" ModelType="CaltaFen.ROL.UI.Common.AuditWriteBack.WriteBackRecordModel, CaltaFen.ROL">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>DataArea <input type="text" name="DataArea" /></label>
  <label>SchemeId <input type="text" name="SchemeId" /></label>
  <label><input type="checkbox" name="HasErrorFormulas" /> HasErrorFormulas</label>
  <label>InvokeModel <input type="text" name="InvokeModel" /></label>
  <label><input type="checkbox" name="IsDataChanged" /> IsDataChanged</label>
  <label>PageSize <input type="text" name="PageSize" /></label>
  <label>PageIndex <input type="text" name="PageIndex" /></label>
  <input type="button" command="LoadDataByPage" value="LoadDataByPage" />
</rol:WebFormControl>
