<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.VersionEntityTree" %>
<div id="EntityTreeContainerDiv" runat="server"></div>
