<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailTempLate" %>
<%@ Register Assembly="CaltaFen.ROL.Stubs" Namespace="FredCK.FCKeditorV2" TagPrefix="FCKeditorV2" %>
<script type="text/javascript" src="<%= _jsFileAddress %>"></script>
<FCKeditorV2:FCKeditor ID="fckTempLate" runat="server" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MailTempLateFormModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailTempLate+MailTempLateFormModel, CaltaFen.ROL'}}">
  <label>Id <input type="text" name="Id" /></label>
  <label>MailTitle <input type="text" name="MailTitle" /></label>
  <label>TempLate <input type="text" name="TempLate" /></label>
  <input type="button" command="SaveTempLate" value="SaveTempLate" />
</div>
