<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearch" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FormTreeDataSourceId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchDataSet, CaltaFen.ROL" />
<rol:WebFormControl ID="FormTreeSearchFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchForm, CaltaFen.ROL">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>InitFormGuid <input type="text" name="InitFormGuid" /></label>
  <label>FormInfos <input type="text" name="FormInfos" /></label>
  <label><input type="checkbox" name="CloseWindow" /> CloseWindow</label>
  <label><input type="checkbox" name="IsMultipleChoice" /> IsMultipleChoice</label>
  <label>Prefix <input type="text" name="Prefix" /></label>
  <label>TreeQueryStr <input type="text" name="TreeQueryStr" /></label>
  <input type="button" command="FormSelected" value="FormSelected" />
  <input type="button" command="Cancel" value="Cancel" />
</rol:WebFormControl>
<rol:TreeControl ID="FormTreeSearchTreeId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.FormSelect.FormTreeWithSearchTree, CaltaFen.ROL" />
