<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImport" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFileUploadControl ID="WebFileUploadControl1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport.DataImport+FileUploadBase, CaltaFen.ROL" />
