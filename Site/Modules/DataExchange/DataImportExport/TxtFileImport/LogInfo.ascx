<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebLogInfoForm1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.LogInfo+WebFormModel, CaltaFen.ROL">
  <label>LogContent <input type="text" name="LogContent" /></label>
  <input type="button" command="Input_Export" value="Input_Export" />
  <input type="button" command="Cancel" value="Cancel" />
</rol:WebFormControl>
