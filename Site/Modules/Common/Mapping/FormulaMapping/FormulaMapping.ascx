<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FormulaMapping.FormulaMapping" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<%@ Register Src="../FormTree.ascx" TagName="FormTree" TagPrefix="uc" %>
<%@ Register Src="../MappingTable.ascx" TagName="MappingTable" TagPrefix="uc" %>
<rol:WebListControl ID="FormulaScheme" runat="server" ModelType="CaltaFen.ROL.UI.Common.Mapping.FormulaMapping.FormulaSchemeList, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'<%= ModelName %>',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FormulaMapping.FormulaMappingModel, CaltaFen.ROL'}}">
  <label>PageInfo <input type="text" name="PageInfo" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label>SchemeChange <input type="text" name="SchemeChange" /></label>
  <label>FormChange <input type="text" name="FormChange" /></label>
  <label>GetOldFormCode <input type="text" name="GetOldFormCode" /></label>
  <label>SetOldFormCode <input type="text" name="SetOldFormCode" /></label>
  <label>OldSchemeId <input type="text" name="OldSchemeId" /></label>
  <input type="button" command="GoPage" value="GoPage" />
  <input type="button" command="SchemeChange" value="SchemeChange" />
  <input type="button" command="FormChange" value="FormChange" />
  <input type="button" command="OutputFile" value="OutputFile" />
  <input type="button" command="ClearAllMapping" value="ClearAllMapping" />
  <input type="button" command="InputFile" value="InputFile" />
  <input type="button" command="DelRows" value="DelRows" />
  <input type="button" command="SaveMapping" value="SaveMapping" />
</div>
<uc:FormTree ID="FormFormTree1" runat="server" />
<uc:MappingTable ID="FormMappingTable1" runat="server" />
