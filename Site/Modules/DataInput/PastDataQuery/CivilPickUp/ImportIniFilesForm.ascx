<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.ImportIniFilesForm" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ImportIniFilesFormID" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.ImportIniFilesForm+ImportIniFilesFormModel, CaltaFen.ROL" />
