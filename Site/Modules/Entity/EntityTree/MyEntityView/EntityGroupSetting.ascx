<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.EntityGroupSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="GroupSettingFormModel" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.EntityTree.MyEntityView.EntityGroupSetting+EntityGroupFormModel, CaltaFen.ROL">
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label><input type="checkbox" name="HasAGroup" /> HasAGroup</label>
  <label><input type="checkbox" name="IsPostBack" /> IsPostBack</label>
  <label>GroupName <input type="text" name="GroupName" /></label>
  <label>ChooseType <input type="text" name="ChooseType" /></label>
  <label>Condition <input type="text" name="Condition" /></label>
  <label><input type="checkbox" name="UseNow" /> UseNow</label>
  <label>SelectResult <input type="text" name="SelectResult" /></label>
  <label>EntitysSelected <input type="text" name="EntitysSelected" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>EntityGroupId <input type="text" name="EntityGroupId" /></label>
  <label>EntityViewId <input type="text" name="EntityViewId" /></label>
  <label>PeriodData <input type="text" name="PeriodData" /></label>
  <input type="button" command="EditFormula" value="EditFormula" />
  <input type="button" command="Save" value="Save" />
  <input type="button" command="SelectForm" value="SelectForm" />
  <input type="button" command="ToDelete" value="ToDelete" />
  <input type="button" command="Delete" value="Delete" />
  <input type="button" command="ToCancel" value="ToCancel" />
</rol:WebFormControl>
