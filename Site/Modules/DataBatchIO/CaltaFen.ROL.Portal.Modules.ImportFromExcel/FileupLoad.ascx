<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.ImportFromExcel.FileUpload" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ImportFileUpLoad" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.FileUpload+FileUploadFormModel, CaltaFen.ROL" />
<rol:WebFileUploadControl ID="ImportFromExcel_FileUpload" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.FileUploadModel, CaltaFen.ROL" />
