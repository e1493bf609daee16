<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.EntityTree" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="EntityTree_SelectEntitysDS" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.EntityTree_SelectEntitysDSModel, CaltaFen.ROL" />
<rol:WebDataSetControl ID="EntityTree_EntitysDS" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.EntityTreeDSModel, CaltaFen.ROL" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv1" runat="server" />
<rol:BorderLayoutDiv ID="ContainerDiv" runat="server" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv2" runat="server" />
<rol:TreeControl ID="EntityTree_Entitys_WebTreeControl" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.EntityTree_Entitys_WebTreeControlModel, CaltaFen.ROL" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv3" runat="server" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv4" runat="server" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv5" runat="server" />
<rol:WebListControl ID="EntityTree_EntityFilter_WebListControl" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.EntityTree_EntitysFilter_WebListControlModel, CaltaFen.ROL" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv6" runat="server" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv7" runat="server" />
