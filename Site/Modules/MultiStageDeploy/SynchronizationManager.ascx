<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationManager" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsSynchronizationGroupTree" runat="server" />
<rol:WebDataSetControl ID="wdsSynchronizationSchemeList" runat="server" />
<rol:WebNavigationControl ID="wncGroup" runat="server" />
<rol:WebNavigationControl ID="wncEntity" runat="server" />
<rol:TreeControl ID="SynchronizationGroupTree" runat="server" ModelName="SynchronizationGroupTreeModel" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationManager+SynchronizationGroupTreeModel, CaltaFen.ROL" Binds="{model:'SynchronizationGroupDSModel',query:'> *'}" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SynchronizationManagerModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationManager+SynchronizationManagerModel, CaltaFen.ROL'}}">
  <input type="button" command="SynchronizationGroupTreeSelect" value="SynchronizationGroupTreeSelect" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
  <input type="button" command="ConfirmExecuteSynchronization" value="ConfirmExecuteSynchronization" />
</div>
