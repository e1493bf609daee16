<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcWizard" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="EfdcPopWindow" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcWizard+BatchEfdcWizardForm, CaltaFen.ROL" />
