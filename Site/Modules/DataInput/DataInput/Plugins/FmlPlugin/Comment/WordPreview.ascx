<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.WordPreview" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WordPreviewControl" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.WordPreview+WordPreviewModel, CaltaFen.ROL">
  <label>HtmlText <input type="text" name="HtmlText" /></label>
  <label>PFWH <input type="text" name="PFWH" /></label>
  <label>PFYJ <input type="text" name="PFYJ" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>EntityKeyData <input type="text" name="EntityKeyData" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>EntityName <input type="text" name="EntityName" /></label>
</rol:WebFormControl>
<rol:WebToolbarControl ID="toolbarControl" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.WordPreview+ToolbarModel, CaltaFen.ROL" />
