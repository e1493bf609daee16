<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.GroupLinkScheme" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'GroupLinkSchemeModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.GroupLinkScheme+GroupLinkSchemeModel, CaltaFen.ROL'}}">
  <label>Scheme <input type="text" name="Scheme" /></label>
  <input type="button" command="AddGroup" value="AddGroup" />
  <input type="button" command="SetFinish" value="SetFinish" />
</div>
