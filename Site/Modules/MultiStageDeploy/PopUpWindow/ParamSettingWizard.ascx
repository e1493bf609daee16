<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ParamSettingWizard" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ParamSettingWizardModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ParamSettingWizard+ParamSettingWizardModel, CaltaFen.ROL'}}">
  <label>SchemeId <input type="text" name="SchemeId" /></label>
</div>
