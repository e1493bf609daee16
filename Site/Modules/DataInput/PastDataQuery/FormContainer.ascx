<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Wizard.FormContainer" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ContainerWindow1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Wizard.FormContainerModel, CaltaFen.ROL">
  <input type="button" command="OnInit" value="OnInit" />
  <input type="button" command="OnOk" value="OnOk" />
</rol:WebFormControl>
