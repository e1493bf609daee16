<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlDataExport" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="EtlDataExportForm" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlDataExport+EtlDataExportModel, CaltaFen.ROL">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>TaskTitle <input type="text" name="TaskTitle" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>PeriodTitle <input type="text" name="PeriodTitle" /></label>
  <label>EntityKey <input type="text" name="EntityKey" /></label>
  <label>EntityTitle <input type="text" name="EntityTitle" /></label>
  <label>DataAreaCode <input type="text" name="DataAreaCode" /></label>
  <label>AlertMsg <input type="text" name="AlertMsg" /></label>
  <input type="button" command="Submit" value="Submit" />
</rol:WebFormControl>
