<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.WizardStepForm" %>
<script type="text/javascript" src="<%= WizardStepJsUrl %>"></script>
