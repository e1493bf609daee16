<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.Common.Log.ImportLogs" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebTimerControl ID="WebTimerLog" runat="server" ModelName="LogUpdateTimerModel" ModelType="CaltaFen.ROL.UI.Common.Log.ImportLogs+LogUpdateTimerModel, CaltaFen.ROL" />
