<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<div id="MainEntryDiv" runat="server"></div>
<rol:WebListControl ID="Filter" runat="server" ModelType="CaltaFen.ROL.UI.Controls.DefaultWebList, CaltaFen.ROL" />
