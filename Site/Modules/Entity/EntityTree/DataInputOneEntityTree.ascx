<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.DataInputOneEntityTree" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:BorderLayoutDiv ID="DataInputOneEntityTreeClient1" runat="server" />
<rol:BorderLayoutDiv ID="datainputentitytree_searchdiv" runat="server" />
<rol:BorderLayoutDiv ID="keywordsdiv" runat="server" />
<rol:BorderLayoutDiv ID="keywordsdivRight" runat="server" />
<rol:BorderLayoutDiv ID="TreeTabDiv" runat="server" />
<rol:WebTabControl ID="LeftTreeTab" runat="server" ModelType="CaltaFen.ROL.UI.EntityTree.TreeTabModel, CaltaFen.ROL" />
<rol:BorderLayoutDiv ID="treediv" runat="server" />
<rol:BorderLayoutDiv ID="EntityTreeContainerDiv" runat="server" />
<rol:BorderLayoutDiv ID="FormTreeContainerDiv" runat="server" />
