<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.DefaultSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="TaskTreeDs" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.DefaultSetting+TaskTreeDataSet, CaltaFen.ROL" />
<rol:WebFormControl ID="DefaultSettingFormModel1" runat="server" ModelName="DefaultSettingModel" ModelType="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.DefaultSetting+DefaultSettingFormModel, CaltaFen.ROL">
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label><input type="checkbox" name="Refresh" /> Refresh</label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <input type="button" command="Save" value="Save" />
  <input type="button" command="Cancel" value="Cancel" />
</rol:WebFormControl>
<rol:TreeControl ID="TaskTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.DefaultSetting+TaskTreeModel, CaltaFen.ROL" />
