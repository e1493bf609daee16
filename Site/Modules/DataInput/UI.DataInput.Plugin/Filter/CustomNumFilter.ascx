<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomNumFilter" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="CustomNumFilterFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomNumFilter+CustomNumFilterFormModel, CaltaFen.ROL">
  <label>DataLinkId <input type="text" name="DataLinkId" /></label>
  <label>CurRegionId <input type="text" name="CurRegionId" /></label>
  <label>ColumnFlag <input type="text" name="ColumnFlag" /></label>
  <label>ColumnName <input type="text" name="ColumnName" /></label>
  <label>NumFilterKey <input type="text" name="NumFilterKey" /></label>
  <label>DefaultCondition <input type="text" name="DefaultCondition" /></label>
  <label>DefaultShowCondition <input type="text" name="DefaultShowCondition" /></label>
  <label>FilterFlag <input type="text" name="FilterFlag" /></label>
  <label>DataType <input type="text" name="DataType" /></label>
  <input type="button" command="submit" value="submit" />
  <input type="button" command="showAll" value="showAll" />
</rol:WebFormControl>
