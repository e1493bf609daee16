<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.SourDesTaskPeriod" %>
<div id="MainSourEntryDiv" runat="server" entry="CaltaFen.ROL.UI.EntityTree.ITaskSelectModel"></div>
<div id="MainDesEntryDiv" runat="server" entry="CaltaFen.ROL.UI.EntityTree.ITaskSelectModel"></div>
