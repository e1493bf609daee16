<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.ServerTaskConfig" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="ServerTaskConfigTableDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.ServerTaskConfig+ServerTaskConfigTableDsModel, CaltaFen.ROL" />
<rol:WebFormControl ID="ServerTaskConfigForm" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.ServerTaskConfig+ServerTaskConfigFormModel, CaltaFen.ROL">
  <input type="button" command="TaskChanged" value="TaskChanged" />
  <input type="button" command="Cancle" value="Cancle" />
  <input type="button" command="Save" value="Save" />
</rol:WebFormControl>
<rol:WebTableControl ID="ServerTaskConfigTable" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.ServerTaskConfig+ServerTaskConfigTableModel, CaltaFen.ROL" />
