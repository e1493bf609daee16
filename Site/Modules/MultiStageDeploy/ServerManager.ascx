<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ServerManager" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsServerTree" runat="server" ModelName="ServerTreeDSModel" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ServerManager+ServerTreeDSModel, CaltaFen.ROL" />
<rol:TreeControl ID="ServerTree" runat="server" ModelName="ServerTreeModel" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ServerManager+ServerTreeModel, CaltaFen.ROL" />
<rol:TreeControl ID="TaskGroupTree" runat="server" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ServerManagerModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.ServerManager+ServerManagerModel, CaltaFen.ROL'}}">
  <label>Id <input type="text" name="Id" /></label>
  <label>Code <input type="text" name="Code" /></label>
  <label>Title <input type="text" name="Title" /></label>
  <label>IP <input type="text" name="IP" /></label>
  <label>ServerUrl <input type="text" name="ServerUrl" /></label>
  <label>Backup_ServerUrl <input type="text" name="Backup_ServerUrl" /></label>
  <label>Description <input type="text" name="Description" /></label>
  <label>UserCode <input type="text" name="UserCode" /></label>
  <label>UserPwd <input type="text" name="UserPwd" /></label>
  <label>KeyStart <input type="text" name="KeyStart" /></label>
  <label>KeyEnd <input type="text" name="KeyEnd" /></label>
  <label>ParentServerCode <input type="text" name="ParentServerCode" /></label>
  <label>EntityCodePrefix <input type="text" name="EntityCodePrefix" /></label>
  <input type="button" command="ServerTreeSelect" value="ServerTreeSelect" />
  <input type="button" command="ParentServerTreeSelect" value="ParentServerTreeSelect" />
  <input type="button" command="AddRootEntity" value="AddRootEntity" />
  <input type="button" command="RemoveServer" value="RemoveServer" />
  <input type="button" command="ResetServerList" value="ResetServerList" />
</div>
