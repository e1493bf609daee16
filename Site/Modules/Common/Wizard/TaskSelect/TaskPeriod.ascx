<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.TaskSelect.TaskPeriod" %>
<div id="MainEntryDiv" runat="server"></div>
