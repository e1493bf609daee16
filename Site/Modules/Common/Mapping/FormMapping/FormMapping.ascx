<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FormMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FormMapping.FormMappingModel, CaltaFen.ROL'}}">
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <input type="button" command="OutputFile" value="OutputFile" />
  <input type="button" command="ClearAllMapping" value="ClearAllMapping" />
  <input type="button" command="InputFile" value="InputFile" />
  <input type="button" command="RefreshGrid" value="RefreshGrid" />
  <input type="button" command="AddGrid" value="AddGrid" />
  <input type="button" command="DelRows" value="DelRows" />
  <input type="button" command="SaveMapping" value="SaveMapping" />
</div>
<uc:MappingTable ID="FormMappingTable1" runat="server" />
