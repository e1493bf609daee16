<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FieldMapping" %>
<%@ Register Src="../FormTree.ascx" TagName="FormTree" TagPrefix="uc" %>
<%@ Register Src="../Tab/TabChoose.ascx" TagName="TabChoose" TagPrefix="uc" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldMappingModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FieldMappingModel, CaltaFen.ROL'}}"></div>
<uc:FormTree ID="FieldFormTree1" runat="server" />
<uc:TabChoose ID="FieldTabChoose1" runat="server" />
<uc:MappingTable ID="FieldMappingTable1" runat="server" />
