<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.Common.Log.ImportLogs" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebTimerControl ID="WebTimerLog" runat="server" ModelName="LogUpdateTimerModel" ModelType="CaltaFen.ROL.UI.Common.Log.ImportLogs+LogUpdateTimerModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ShowImportLogModel',ModelType:'CaltaFen.ROL.UI.Common.Log.ImportLogs+ShowImportLogModel, CaltaFen.ROL'}}"></div>
