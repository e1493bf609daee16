<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTreeSelect" %>
<%@ Register Src="FieldDataTree.ascx" TagName="FieldDataTree" TagPrefix="uc" %>
<%@ Register Src="MultiSelectWebForm.ascx" TagName="MultiSelectWebForm" TagPrefix="uc" %>
<link rel="stylesheet" type="text/css" href="<%= FieldChooseCssUrl %>" />
<uc:FieldDataTree ID="FieldDataTree1" runat="server" />
<uc:MultiSelectWebForm ID="MultiSelectWebForm1" runat="server" />
