<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsEnumDefineTree" runat="server" ModelName="EnumDefineTreeDSModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDefineTreeDSModel, CaltaFen.ROL" />
<div id="EnumDataManageForm" runat="server"></div>
<rol:BorderLayoutDiv ID="EntityTreeContainerDiv" runat="server" />
<rol:TreeControl ID="EnumDefineTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDefineTreeModel, CaltaFen.ROL" />
<rol:GridControl ID="EnumDataGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDataGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EnumDataManageModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDataManageModel, CaltaFen.ROL'}}">
  <label>EntityTreeSelectedKey <input type="text" name="EntityTreeSelectedKey" /></label>
  <label>EntityTreeSelectedTitle <input type="text" name="EntityTreeSelectedTitle" /></label>
  <label>EnumTabRef <input type="text" name="EnumTabRef" /></label>
  <label>EnumModuleRef <input type="text" name="EnumModuleRef" /></label>
  <input type="button" command="LoadEnumDataByPage" value="LoadEnumDataByPage" />
  <input type="button" command="EntityTreeSelected" value="EntityTreeSelected" />
  <input type="button" command="ReloadGridData" value="ReloadGridData" />
</div>
