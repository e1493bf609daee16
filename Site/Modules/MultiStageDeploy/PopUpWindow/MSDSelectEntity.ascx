<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDSelectEntity" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MSDSelectEntityModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDSelectEntity+MSDSelectEntityModel, CaltaFen.ROL'}}">
  <input type="button" command="SetFinish" value="SetFinish" />
</div>
