<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="FloatRegIncrmtDetailGrid" runat="server" ModelName="FloatRegIncrmtDetailGridModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail+FloatRegIncrmtDetailGridModel, CaltaFen.ROL" />
<input type="button" id="CloseWindow" value="关闭" onclick="window.close();" />
