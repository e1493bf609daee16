<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.ImportIniFiles" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ImportIniFilesID" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.ImportIniFiles+ImportIniFilesModel, CaltaFen.ROL">
  <input type="button" command="Submit" value="Submit" />
</rol:WebFormControl>
<rol:WebFileUploadControl ID="ImportFormIniFile" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.FileUploadModel, CaltaFen.ROL" />
<rol:WebFileUploadControl ID="ImportPeriodIniFile" runat="server" />
<rol:WebFileUploadControl ID="ImportFieldIniFile" runat="server" />
