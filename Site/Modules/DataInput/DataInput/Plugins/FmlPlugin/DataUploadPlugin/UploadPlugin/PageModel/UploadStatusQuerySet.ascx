<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadStatusQuerySet" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="UploadStatusQuery" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadStatusQuerySet+UploadStatusQueryModel, CaltaFen.ROL">
  <input type="button" command="EntitySelect" value="EntitySelect" />
  <input type="button" command="FormSelect" value="FormSelect" />
  <input type="button" command="ConditionSend" value="ConditionSend" />
</rol:WebFormControl>
<rol:WebListControl ID="SelectedEntity" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadStatusQuerySet+SelectedEntityListModel, CaltaFen.ROL" />
<rol:WebListControl ID="SelectedForms" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel.UploadStatusQuerySet+SelectedFormsListModel, CaltaFen.ROL" />
