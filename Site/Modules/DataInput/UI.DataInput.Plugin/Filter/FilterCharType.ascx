<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterCharType" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="FilterCharTypeFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterCharType+FilterCharTypeFormModel, CaltaFen.ROL">
  <label>CurRegionId <input type="text" name="CurRegionId" /></label>
  <label>DataLinkId <input type="text" name="DataLinkId" /></label>
  <label>AssociatedDataLinkId <input type="text" name="AssociatedDataLinkId" /></label>
  <label>ColumnFlag <input type="text" name="ColumnFlag" /></label>
  <label>FilterPlanId <input type="text" name="FilterPlanId" /></label>
  <label><input type="checkbox" name="IsInitColumnData" /> IsInitColumnData</label>
  <label><input type="checkbox" name="IsInitDataDivHeight" /> IsInitDataDivHeight</label>
  <input type="button" command="submit" value="submit" />
  <input type="button" command="clearItem" value="clearItem" />
  <input type="button" command="clearPlan" value="clearPlan" />
  <input type="button" command="setPlan" value="setPlan" />
  <input type="button" command="sort" value="sort" />
</rol:WebFormControl>
