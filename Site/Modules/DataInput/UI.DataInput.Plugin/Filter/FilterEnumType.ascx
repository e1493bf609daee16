<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterEnumType" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="FilterEnumTypeFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterEnumType+FilterEnumTypeFormModel, CaltaFen.ROL">
  <label>EntityViewId <input type="text" name="EntityViewId" /></label>
  <label>CurRegionId <input type="text" name="CurRegionId" /></label>
  <label>DataLinkId <input type="text" name="DataLinkId" /></label>
  <label>ColumnFlag <input type="text" name="ColumnFlag" /></label>
  <label>FilterPlanId <input type="text" name="FilterPlanId" /></label>
  <label><input type="checkbox" name="DefaultOnlyShowTotal" /> DefaultOnlyShowTotal</label>
  <label><input type="checkbox" name="IsReloadTreeNodes" /> IsReloadTreeNodes</label>
  <label><input type="checkbox" name="IsInitTreeSelectedNodes" /> IsInitTreeSelectedNodes</label>
  <label><input type="checkbox" name="IsInitSel" /> IsInitSel</label>
  <label>DefaultFloadTotalCode <input type="text" name="DefaultFloadTotalCode" /></label>
  <label>DefaultFloadTotalGrade <input type="text" name="DefaultFloadTotalGrade" /></label>
  <input type="button" command="submit" value="submit" />
  <input type="button" command="clearItem" value="clearItem" />
  <input type="button" command="clearPlan" value="clearPlan" />
  <input type="button" command="setPlan" value="setPlan" />
  <input type="button" command="sort" value="sort" />
</rol:WebFormControl>
