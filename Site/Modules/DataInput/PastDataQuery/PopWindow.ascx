<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Wizard.PopWindow" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="PopWindow1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Wizard.PopWindowModel, CaltaFen.ROL">
  <label>ModuleRef <input type="text" name="ModuleRef" /></label>
  <label>TabRef <input type="text" name="TabRef" /></label>
</rol:WebFormControl>
<script type="text/javascript" src="<%= TaskSelectJs %>"></script>
<script type="text/javascript" src="<%= SourDesTaskSelectJs %>"></script>
