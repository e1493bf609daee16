<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import.TabSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="TabSelect1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import.TabSelect+TabSelectFormModel, CaltaFen.ROL">
  <label>Tabs <input type="text" name="Tabs" /></label>
  <label>TabTitle <input type="text" name="TabTitle" /></label>
  <input type="button" command="Confirm" value="Confirm" />
</rol:WebFormControl>
