<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.PeriodMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'PeriodMappingModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.PeriodMapping.PeriodMappingModel, CaltaFen.ROL'}}"></div>
<uc:MappingTable ID="PeriodMappingTable" runat="server" />
