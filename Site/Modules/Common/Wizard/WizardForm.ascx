<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.WizardForm" %>
<script type="text/javascript" src="<%= WizardJsUrl %>"></script>
<script type="text/javascript" src="<%= EntityWizrdStepJsUrl %>"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Wizard.WizardForm, CaltaFen.ROL'}}"></div>
