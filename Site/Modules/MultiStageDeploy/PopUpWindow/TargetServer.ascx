<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.TargetServer" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:TreeControl ID="ServerTree" runat="server" ModelName="ServerTreeModel" ModelType="CaltaFen.ROL.UI.Controls.TreeModel, CaltaFen.ROL" Binds="{model:'ServerDSModel',query:'> *'}" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TargetServerModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.TargetServer+TargetServerModel, CaltaFen.ROL'}}">
  <input type="button" command="ServerTreeSelect" value="ServerTreeSelect" />
  <input type="button" command="SelectServer" value="SelectServer" />
  <input type="button" command="SelectServer" args="CurrentItem" value="CurrentItem" />
  <input type="button" command="SelectServer" args="DirectChildren" value="DirectChildren" />
  <input type="button" command="SelectServer" args="AllChildren" value="AllChildren" />
  <input type="button" command="SelectServer" args="All" value="All" />
  <input type="button" command="SetFinish" value="SetFinish" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
</div>
