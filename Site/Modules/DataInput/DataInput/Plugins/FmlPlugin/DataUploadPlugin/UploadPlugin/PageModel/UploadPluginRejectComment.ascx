<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.UploadPluginRejectComment" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="UploadedTaskTableDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.UploadPluginRejectComment+UploadedTaskTableDsModel, CaltaFen.ROL" />
<rol:WebFormControl ID="UploadPluginRejectComments" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.UploadPluginRejectComment+UploadPluginRejectCommentsModel, CaltaFen.ROL">
  <label>CurrentTask <input type="text" name="CurrentTask" /></label>
  <input type="button" command="CheckAll" value="CheckAll" />
  <input type="button" command="ClearCheck" value="ClearCheck" />
  <input type="button" command="CheckOne" value="CheckOne" />
  <input type="button" command="ViewComment" value="ViewComment" />
  <input type="button" command="RejectSubmit" value="RejectSubmit" />
  <input type="button" command="AllComment" value="AllComment" />
</rol:WebFormControl>
<rol:WebTableControl ID="UploadedTaskTable" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.UploadPluginRejectComment+UploadedTaskTableModel, CaltaFen.ROL" />
