<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationGroup" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SynchronizationGroupModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationGroup+SynchronizationGroupModel, CaltaFen.ROL'}}">
  <label>Code <input type="text" name="Code" /></label>
  <label>Title <input type="text" name="Title" /></label>
  <input type="button" command="AddSynchronizationGroup" value="AddSynchronizationGroup" />
  <input type="button" command="EditSynchronizationGroup" value="EditSynchronizationGroup" />
</div>
