<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.WizardProcessForm" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= WizardTimerJs %>"></script>
<script type="text/javascript" src="<%= WizardProcessJs %>"></script>
<script type="text/javascript">UIWizard.timer('WebProcessTimer'); UIWizard.process('<%= ModelName %>');</script>
<rol:WebTimerControl ID="WebProcessTimer" runat="server" ModelType="CaltaFen.ROL.UI.Common.Wizard.WizardTimerModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm, CaltaFen.ROL'}}">
  <span class="wizard-process-text"></span>
</div>
