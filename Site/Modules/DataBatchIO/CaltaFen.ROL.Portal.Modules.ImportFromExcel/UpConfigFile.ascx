<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.ImportFromExcel.UpConfigFile" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ImportFromExcel_UpConfigFile" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.UpConfigFileFormModel, CaltaFen.ROL" />
<rol:WebFileUploadControl ID="ImportFromExcel_ConfigFileUpload" runat="server" ModelName="Name_ImportFromExcel_ConfigFileUpload" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.ConfigFileUploadModel, CaltaFen.ROL" />
