<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableData" %>
<%@ Register Src="FieldTableTab.ascx" TagName="FieldTableTab" TagPrefix="uc" %>
<%@ Register Src="FieldTableGrid.ascx" TagName="FieldTableGrid" TagPrefix="uc" %>
<uc:FieldTableTab ID="FieldTableTab1" runat="server" />
<uc:FieldTableGrid ID="FieldTableGrid1" runat="server" />
