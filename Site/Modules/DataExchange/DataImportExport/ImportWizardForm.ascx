<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.ImportWizardForm" %>
<div id="periodTaskDiv" runat="server"></div>
<div id="entitytreeDiv" runat="server"></div>
