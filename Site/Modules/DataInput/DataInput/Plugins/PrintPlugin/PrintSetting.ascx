<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebFormControl1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.PrintSetting+Form1Model, CaltaFen.ROL">
  <label>TemplateGroup <input type="text" name="TemplateGroup" /></label>
  <input type="button" command="print" value="print" />
  <input type="button" command="perview" value="perview" />
</rol:WebFormControl>
