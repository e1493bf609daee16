<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.DataInputEntityTree" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:BorderLayoutDiv ID="BorderLayoutDiv1" runat="server" />
<rol:BorderLayoutDiv ID="BorderLayoutDiv2" runat="server" />
<rol:BorderLayoutDiv ID="entitytree_main_div" runat="server" />
