<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailTempLate" %>
<%@ Register Assembly="CaltaFen.ROL.Stubs" Namespace="FredCK.FCKeditorV2" TagPrefix="FCKeditorV2" %>
<script type="text/javascript" src="<%= _jsFileAddress %>"></script>
<FCKeditorV2:FCKeditor ID="fckTempLate" runat="server" />
