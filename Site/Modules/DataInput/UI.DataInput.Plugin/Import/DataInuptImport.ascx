<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import.DataInuptImport" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="DataInputImport" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import.DataInuptImport+DataInuptImportFormModel, CaltaFen.ROL">
  <label>FolderName <input type="text" name="FolderName" /></label>
  <label><input type="checkbox" name="AppendMode" /> AppendMode</label>
  <label>Entity <input type="text" name="Entity" /></label>
  <label>Form <input type="text" name="Form" /></label>
  <label>CanImport <input type="text" name="CanImport" /></label>
  <label>extendName <input type="text" name="extendName" /></label>
  <label>SelectedTab <input type="text" name="SelectedTab" /></label>
  <label><input type="checkbox" name="Specific" /> Specific</label>
  <input type="button" command="OpenChooseTabWin" value="OpenChooseTabWin" />
</rol:WebFormControl>
<rol:WebFileUploadControl ID="WebFileUploadControl1" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.FileUploadModel, CaltaFen.ROL" />
