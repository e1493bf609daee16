<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.InitLocalServer" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'InitLocalServerModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.InitLocalServer+InitLocalServerModel, CaltaFen.ROL'}}">
  <label>ServerUrl <input type="text" name="ServerUrl" /></label>
  <input type="button" command="TestServerUrl" value="TestServerUrl" />
  <input type="button" command="ConfirmInitServer" value="ConfirmInitServer" />
  <input type="button" command="CancelInitServer" value="CancelInitServer" />
</div>
