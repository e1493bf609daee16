<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDTaskPeriod" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MSDTaskPeriodModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDTaskPeriod+MSDTaskPeriodModel, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="HasError" /> HasError</label>
  <input type="button" command="TaskChanged" value="TaskChanged" />
</div>
