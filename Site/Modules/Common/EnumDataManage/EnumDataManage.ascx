<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsEnumDefineTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDefineTreeDSModel, CaltaFen.ROL" />
<div id="EnumDataManageForm" runat="server"></div>
<rol:BorderLayoutDiv ID="EntityTreeContainerDiv" runat="server" />
<rol:TreeControl ID="EnumDefineTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDefineTreeModel, CaltaFen.ROL" />
<rol:GridControl ID="EnumDataGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDataGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EnumDataManageModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDataManageModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebToolbarOldModel" opt="{options:{ModelName:'EnumDataManageToolbarModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.EnumDataManage.EnumDataManage+EnumDataManageToolbarModel, CaltaFen.ROL'}}"></div>
