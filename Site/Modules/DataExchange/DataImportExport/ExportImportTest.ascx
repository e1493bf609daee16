<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.ExportImportTest" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebTest" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.ExportImportTest+WebTestModel, CaltaFen.ROL">
  <label>testOption <input type="text" name="testOption" /></label>
  <input type="button" command="onOk" value="onOk" />
</rol:WebFormControl>
