<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack.WriteBackRecord" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="AuditWriteBackGrid" runat="server" ModelName="AuditWriteBackGridModel" ModelType="CaltaFen.ROL.UI.Common.AuditWriteBack.AuditWriteBackGridModel, CaltaFen.ROL" />
