<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.TaskPeriod" %>
<div id="MainEntryDiv" runat="server"></div>
