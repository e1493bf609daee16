<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldShowDesForm" %>
<script type="text/javascript" src="<%= ShowDesJsUrl %>"></script>
