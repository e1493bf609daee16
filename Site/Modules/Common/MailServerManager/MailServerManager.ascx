<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailServerManager" %>
<script type="text/javascript" src="<%= JsFileAddress %>"></script>
<div id="TempLateBottom" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ManagerForm',ModelType:'CaltaFen.ROL.ModelDefine.CheckCal.Check.Model.ManagerForm, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MailServerManagerFormModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.MailServerManager.MailServerManager+MailServerManagerFormModel, CaltaFen.ROL'}}"></div>
