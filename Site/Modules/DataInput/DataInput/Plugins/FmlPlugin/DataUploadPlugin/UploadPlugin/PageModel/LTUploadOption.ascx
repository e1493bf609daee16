<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.LTUploadOption" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="UploadOptions" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.LTUploadOption+UploadOptionsModel, CaltaFen.ROL">
  <label>UploadOption <input type="text" name="UploadOption" /></label>
  <label>TxtComment <input type="text" name="TxtComment" /></label>
  <label>CurrentTaskId <input type="text" name="CurrentTaskId" /></label>
  <input type="button" command="Confirmed" value="Confirmed" />
  <input type="button" command="OK" value="OK" />
  <input type="button" command="RejectComment" value="RejectComment" />
  <input type="button" command="Checked" value="Checked" />
  <input type="button" command="NonChecked" value="NonChecked" />
</rol:WebFormControl>
