<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebListControl ID="Task" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitTaskModel, CaltaFen.ROL" />
<rol:WebListControl ID="Period" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+MergerSplitPeriodModel, CaltaFen.ROL" />
<rol:WebTabControl ID="DataAreaTab" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+DataAreaTabModel, CaltaFen.ROL" />
<rol:WebDataSetControl ID="CommonTableDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonTableDsModel, CaltaFen.ROL" />
<rol:WebTableControl ID="CommonDataTable" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+CommonDataTableModel, CaltaFen.ROL" />
<rol:WebFormControl ID="DataAreaMegrAndSplit" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.DataAreaMergerSplit+DataAreaMegrAndSplitModel, CaltaFen.ROL">
  <label>SplitTxtPage <input type="text" name="SplitTxtPage" /></label>
  <label>CurrentUseTask <input type="text" name="CurrentUseTask" /></label>
  <label>TxtMgrPage <input type="text" name="TxtMgrPage" /></label>
  <label>TotalRecordes <input type="text" name="TotalRecordes" /></label>
  <label>CurrentPageIndex <input type="text" name="CurrentPageIndex" /></label>
  <input type="button" command="Merger" value="Merger" />
  <input type="button" command="Split" value="Split" />
  <input type="button" command="EntitySelect" value="EntitySelect" />
  <input type="button" command="SplitOption" value="SplitOption" />
  <input type="button" command="CheckAll" value="CheckAll" />
  <input type="button" command="ClearCheck" value="ClearCheck" />
  <input type="button" command="CheckOne" value="CheckOne" />
  <input type="button" command="Close" value="Close" />
  <input type="button" command="SplitOptionChange" value="SplitOptionChange" />
  <input type="button" command="BtnMgrFirst" value="BtnMgrFirst" />
  <input type="button" command="BtnMgrUp" value="BtnMgrUp" />
  <input type="button" command="BtnMgrNext" value="BtnMgrNext" />
  <input type="button" command="BtnMgrEnd" value="BtnMgrEnd" />
  <input type="button" command="BtnMgrGo" value="BtnMgrGo" />
</rol:WebFormControl>
