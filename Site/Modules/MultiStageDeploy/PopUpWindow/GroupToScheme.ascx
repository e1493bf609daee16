<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.GroupToScheme" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:TreeControl ID="GroupTree" runat="server" ModelName="GroupTreeModel" ModelType="CaltaFen.ROL.UI.Controls.TreeModel, CaltaFen.ROL" Binds="{model:'GroupDSModel',query:'> *'}" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'GroupToSchemeModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.GroupToScheme+GroupToSchemeModel, CaltaFen.ROL'}}">
  <input type="button" command="GroupTreeSelect" value="GroupTreeSelect" />
  <input type="button" command="SelectGroup" value="SelectGroup" />
  <input type="button" command="SelectGroup" args="CurrentItem" value="CurrentItem" />
  <input type="button" command="SelectGroup" args="DirectChildren" value="DirectChildren" />
  <input type="button" command="SelectGroup" args="AllChildren" value="AllChildren" />
  <input type="button" command="SelectGroup" args="All" value="All" />
  <input type="button" command="SetFinish" value="SetFinish" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
</div>
