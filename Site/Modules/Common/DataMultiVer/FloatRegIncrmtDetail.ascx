<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="FloatRegIncrmtDetailGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail+FloatRegIncrmtDetailGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FloatRegIncrmtDetailModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail+FloatRegIncrmtDetailModel, CaltaFen.ROL'}}"></div>
<input type="button" id="CloseWindow" value="关闭" onclick="window.close();" />
