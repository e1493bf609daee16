<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PeriodSelect" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'PeriodSelectModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PeriodSelect+PeriodSelectModel, CaltaFen.ROL'}}">
  <label>VersionPeriod <input type="text" name="VersionPeriod" /></label>
  <label>VersionPeriod <input type="text" name="VersionPeriod" /></label>
  <input type="button" command="SelectPeriod" value="SelectPeriod" />
</div>
