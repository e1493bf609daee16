<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Wizard.ResultContainer" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ResultContainer1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Wizard.ResultContainerModel, CaltaFen.ROL">
  <input type="button" command="OnOk" value="OnOk" />
</rol:WebFormControl>
