<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.TaskSelect" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TaskSelectModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.TaskSelect+TaskSelectModel, CaltaFen.ROL'}}">
  <label>SchemeId <input type="text" name="SchemeId" /></label>
  <input type="button" command="SetFinish" value="SetFinish" />
</div>
