<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterNumType" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="FilterNumTypeFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterNumType+FilterNumTypeFormModel, CaltaFen.ROL">
  <label>DataLinkId <input type="text" name="DataLinkId" /></label>
  <label>CurRegionId <input type="text" name="CurRegionId" /></label>
  <label>ColumnFlag <input type="text" name="ColumnFlag" /></label>
  <label>DefaultCondition <input type="text" name="DefaultCondition" /></label>
  <label>DefaultShowCondition <input type="text" name="DefaultShowCondition" /></label>
  <label><input type="checkbox" name="IsInitDefault" /> IsInitDefault</label>
  <label>DataType <input type="text" name="DataType" /></label>
  <label>FilterPlanId <input type="text" name="FilterPlanId" /></label>
  <label>FilterKeyFlag <input type="text" name="FilterKeyFlag" /></label>
  <input type="button" command="submit" value="submit" />
  <input type="button" command="clearItem" value="clearItem" />
  <input type="button" command="clearPlan" value="clearPlan" />
  <input type="button" command="setPlan" value="setPlan" />
  <input type="button" command="sort" value="sort" />
</rol:WebFormControl>
