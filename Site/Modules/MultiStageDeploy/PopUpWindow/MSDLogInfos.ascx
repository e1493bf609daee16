<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDLogInfos" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MSDLogInfosModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.MSDLogInfos+MSDLogInfosModel, CaltaFen.ROL'}}">
  <label>DetailedInfo <input type="text" name="DetailedInfo" /></label>
  <input type="button" command="ViewAll" value="ViewAll" />
  <input type="button" command="ViewError" value="ViewError" />
</div>
