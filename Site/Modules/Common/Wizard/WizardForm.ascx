<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Wizard.WizardForm" %>
<script type="text/javascript" src="<%= WizardJsUrl %>"></script>
<script type="text/javascript" src="<%= EntityWizrdStepJsUrl %>"></script>
<script type="text/javascript">UIWizard.form('<%= ModelName %>');</script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Wizard.WizardForm, CaltaFen.ROL'}}">
  <h3 class="wizard-title"></h3>
  <div class="wizard-steps"></div>
  <div class="wizard-process" style="display:none"></div>
  <input type="button" command="OnPrev" value="上一步" />
  <input type="button" command="OnNext" value="下一步" />
  <input type="button" command="OnFinish" value="完成" />
  <input type="button" command="OnCancel" value="取消" />
</div>
