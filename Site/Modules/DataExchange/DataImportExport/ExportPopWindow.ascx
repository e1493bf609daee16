<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.ExportPopWindow" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ExportPopWindow1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass.ExportPopWindowModel, CaltaFen.ROL">
  <label>ModuleRef <input type="text" name="ModuleRef" /></label>
  <label>TabRef <input type="text" name="TabRef" /></label>
</rol:WebFormControl>
