<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FormMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormMappingModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FormMapping.FormMappingModel, CaltaFen.ROL'}}"></div>
<uc:MappingTable ID="FormMappingTable1" runat="server" />
