<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.FileImport" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFileUploadControl ID="WebFileUploadControl1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.TxtFileImport.FileImport+FileUploadBase, CaltaFen.ROL" />
