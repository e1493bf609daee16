<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery" %>
<div id="guidepanel" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ROQueryModel',ModelType:'CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery+ROQueryModel, CaltaFen.ROL'}}"></div>
