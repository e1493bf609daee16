<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.EntityFileForm" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="EntityFileForm1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.EntityFileForm+EntityFileFormModel, CaltaFen.ROL">
  <input type="button" command="GoThePage" value="GoThePage" />
  <input type="button" command="InitData" value="InitData" />
</rol:WebFormControl>
