<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FieldMapping" %>
<%@ Register Src="../FormTree.ascx" TagName="FormTree" TagPrefix="uc" %>
<%@ Register Src="../Tab/TabChoose.ascx" TagName="TabChoose" TagPrefix="uc" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<uc:FormTree ID="FieldFormTree1" runat="server" />
<uc:TabChoose ID="FieldTabChoose1" runat="server" />
<uc:MappingTable ID="FieldMappingTable1" runat="server" />
