<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery" %>
<div id="guidepanel" runat="server"></div>
