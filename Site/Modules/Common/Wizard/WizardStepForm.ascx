<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.WizardStepForm" %>
<script type="text/javascript" src="<%= WizardStepJsUrl %>"></script>
<script type="text/javascript">UIWizard.step('<%= ModelName %>'); UIWizard.step('CustomEntityStep');</script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Wizard.StepForm, CaltaFen.ROL',StepNum:'<%= StepNum %>',OtherInfo:'<%= HttpUtility.JavaScriptStringEncode(OtherInfo) %>'}}">
  <div class="wizard-step-ctrl"></div>
</div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'CustomEntityStep',ModelType:'CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep, CaltaFen.ROL',StepNum:'<%= StepNum %>',OtherInfo:'<%= HttpUtility.JavaScriptStringEncode(OtherInfo) %>'}}"></div>
