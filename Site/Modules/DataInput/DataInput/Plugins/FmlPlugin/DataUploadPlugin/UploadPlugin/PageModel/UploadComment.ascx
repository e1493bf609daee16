<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadComment" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="UploadCommentSet" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadComment+UploadCommentSetModel, CaltaFen.ROL">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <input type="button" command="FormSelecte" value="FormSelecte" />
</rol:WebFormControl>
<rol:WebListControl ID="SelectedTaskList" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadComment+RejectFormsListModel, CaltaFen.ROL" />
