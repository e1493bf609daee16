<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EntityMappingModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.EntityMapping.EntityMappingModel, CaltaFen.ROL'}}"></div>
<uc:MappingTable ID="EntityMappingTable1" runat="server" />
