<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.CivilSelectPeriod" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="CivilSelectPeriodID" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp.CivilSelectPeriod+CivilSelectPeriodModel, CaltaFen.ROL">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>CurPeriod <input type="text" name="CurPeriod" /></label>
  <label>CurDataArea <input type="text" name="CurDataArea" /></label>
  <label><input type="checkbox" name="IsReplaceData" /> IsReplaceData</label>
  <input type="button" command="Submit" value="Submit" />
  <input type="button" command="SelectForms" value="SelectForms" />
  <input type="button" command="PeriodSelectChange" value="PeriodSelectChange" />
</rol:WebFormControl>
