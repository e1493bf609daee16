<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<uc:MappingTable ID="EntityMappingTable1" runat="server" />
