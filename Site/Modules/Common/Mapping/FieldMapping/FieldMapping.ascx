<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FieldMapping" %>
<%@ Register Src="../FormTree.ascx" TagName="FormTree" TagPrefix="uc" %>
<%@ Register Src="../Tab/TabChoose.ascx" TagName="TabChoose" TagPrefix="uc" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FieldMappingModel, CaltaFen.ROL'}}">
  <label>SelectName <input type="text" name="SelectName" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>FormChange <input type="text" name="FormChange" /></label>
  <label>GetOldFormId <input type="text" name="GetOldFormId" /></label>
  <label>SetOldFormId <input type="text" name="SetOldFormId" /></label>
  <label>OldTabIndex <input type="text" name="OldTabIndex" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <input type="button" command="ClearAllMapping" value="ClearAllMapping" />
  <input type="button" command="InputFile" value="InputFile" />
  <input type="button" command="OutputFile" value="OutputFile" />
  <input type="button" command="TabChange" value="TabChange" />
  <input type="button" command="FormChange" value="FormChange" />
  <input type="button" command="SaveMapping" value="SaveMapping" />
  <input type="button" command="InputNbFile" value="InputNbFile" />
</div>
<uc:FormTree ID="FieldFormTree1" runat="server" />
<uc:TabChoose ID="FieldTabChoose1" runat="server" />
<uc:MappingTable ID="FieldMappingTable1" runat="server" />
