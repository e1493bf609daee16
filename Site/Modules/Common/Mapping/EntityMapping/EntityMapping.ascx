<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityMapping" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EntityMappingModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.EntityMapping.EntityMappingModel, CaltaFen.ROL'}}">
  <label>PageInfo <input type="text" name="PageInfo" /></label>
  <label>DelEntitySelectInfo <input type="text" name="DelEntitySelectInfo" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <input type="button" command="GoPage" value="GoPage" />
  <input type="button" command="OutputFile" value="OutputFile" />
  <input type="button" command="ClearAllMapping" value="ClearAllMapping" />
  <input type="button" command="InputFile" value="InputFile" />
  <input type="button" command="RefreshGrid" value="RefreshGrid" />
  <input type="button" command="AddGrid" value="AddGrid" />
  <input type="button" command="DelRows" value="DelRows" />
  <input type="button" command="SaveMapping" value="SaveMapping" />
  <input type="button" command="Formula" value="Formula" />
</div>
<uc:MappingTable ID="EntityMappingTable1" runat="server" />
