<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DeleteCheck" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebFormControl1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DeleteCheck+WebFormControl1Model, CaltaFen.ROL">
  <label>ObjectId <input type="text" name="ObjectId" /></label>
  <label>MessageId <input type="text" name="MessageId" /></label>
  <label>CheckInfo <input type="text" name="CheckInfo" /></label>
  <input type="button" command="ok" value="ok" />
</rol:WebFormControl>
