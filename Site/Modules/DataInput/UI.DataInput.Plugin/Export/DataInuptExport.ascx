<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptExport" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<div id="MainEntryDiv" runat="server"></div>
<rol:WebListControl ID="Export" runat="server" />
