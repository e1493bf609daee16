<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SchemeToGroup" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SchemeToGroupModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SchemeToGroup+SchemeToGroupModel, CaltaFen.ROL'}}">
  <input type="button" command="GroupTreeSelect" value="GroupTreeSelect" />
  <input type="button" command="SetFinish" value="SetFinish" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
</div>
