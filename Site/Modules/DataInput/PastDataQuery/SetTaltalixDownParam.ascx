<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Wizard.SetTaltalixDownParam" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'WizardOptionForm',ModelType:'CaltaFen.ROL.Portal.Modules.Wizard.WizardOptionForm, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="CheckOption" /> CheckOption</label>
  <input type="button" command="OnOk" value="OnOk" />
</div>
