<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect.TaskSelect" %>
<div id="MainEntryDiv" runat="server"></div>
