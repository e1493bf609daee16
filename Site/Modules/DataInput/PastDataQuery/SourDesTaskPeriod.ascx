<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.SourDesTaskPeriod" %>
<div id="MainSourEntryDiv" runat="server"></div>
<div id="MainDesEntryDiv" runat="server"></div>
