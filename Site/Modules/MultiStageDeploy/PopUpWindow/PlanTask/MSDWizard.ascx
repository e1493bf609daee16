<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask.MSDWizard" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MSDWizardModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask.MSDWizard+MSDWizardModel, CaltaFen.ROL'}}">
  <input type="button" command="0" value="0" />
  <input type="button" command="1" value="1" />
  <input type="button" command="SetFinish" value="SetFinish" />
</div>
