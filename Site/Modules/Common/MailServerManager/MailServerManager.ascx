<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailServerManager" %>
<script type="text/javascript" src="<%= JsFileAddress %>"></script>
<div id="TempLateBottom" runat="server"></div>
