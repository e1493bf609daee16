<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailServerManager" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= JsFileAddress %>"></script>
<div id="TempLateBottom" runat="server"></div>
<rol:WebFormControl ID="MailServerManagerFormModel" runat="server" CssClass="mailserver">
  <input type="hidden" name="Id" />
  <label>邮件服务器 <input type="text" name="ServerName" /></label>
  <label>端口 <input type="text" name="ServerPort" /></label>
  <label>邮件账户 <input type="text" name="Name" /></label>
  <label>密码 <input type="password" name="PassWrod" /></label>
  <input type="button" command="submit" value="保存" />
  <input type="button" command="UpdateTempLate" value="修改模板" />
</rol:WebFormControl>
