<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="msdServerTree" runat="server" ModelName="ServerTreeDSModel" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch+ServerTreeDSModel, CaltaFen.ROL" />
<rol:WebDataSetControl ID="WebDataSetControl1" runat="server" ModelName="DataUploadAndSynchTableDS" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch+MyListTableDs, CaltaFen.ROL" />
<rol:TreeControl ID="ServerTree" runat="server" ModelName="ServerTreeModel" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch+ServerTreeModel, CaltaFen.ROL" />
<div id="CenterDiv" runat="server"></div>
<rol:WebTableControl ID="WebTableControl1" runat="server" ModelName="DataUploadAndSynchTable" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch+MyListTable, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'BatchUploadAndSynchModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.BatchUploadAndSynch.BatchUploadAndSynch+BatchUploadAndSynchModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>Period <input type="text" name="Period" /></label>
  <label>DataArea <input type="text" name="DataArea" /></label>
  <input type="button" command="ServerTreeSelect" value="ServerTreeSelect" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
  <input type="button" command="selectall" value="selectall" />
  <input type="button" command="clearall" value="clearall" />
  <input type="button" command="BatchUploadAndSynConfirm" value="BatchUploadAndSynConfirm" />
</div>
