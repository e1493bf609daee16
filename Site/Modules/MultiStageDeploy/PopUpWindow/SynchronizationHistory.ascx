<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationHistory" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsSearchServerTree" runat="server" />
<rol:WebDataSetControl ID="wdsSynchRecord" runat="server" />
<rol:WebFormControl ID="wfmSynchronizationHistory" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.SynchronizationHistory+SynchronizationHistoryModel, CaltaFen.ROL">
  <label>FromTime <input type="text" name="FromTime" /></label>
  <label>ToTime <input type="text" name="ToTime" /></label>
  <label>FromTime <input type="text" name="FromTime" /></label>
  <label>ToTime <input type="text" name="ToTime" /></label>
  <input type="button" command="SearchSynchRecord" value="SearchSynchRecord" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
  <input type="button" command="RefreshSynchRecordData" value="RefreshSynchRecordData" />
</rol:WebFormControl>
<rol:TreeControl ID="SearchServerTree" runat="server" />
