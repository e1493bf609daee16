<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.FormChooseCtrl" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FormTreeDataSet" runat="server" ModelType="CaltaFen.ROL.ModelDefine.CheckCal.FormTreeDataSet, CaltaFen.ROL" />
<div id="Label1" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormChooseForm',ModelType:'CaltaFen.ROL.Portal.Modules.PastDataQuery.FormChooseForm, CaltaFen.ROL'}}">
  <label>AddSelectItems <input type="text" name="AddSelectItems" /></label>
  <label>CloseTree <input type="text" name="CloseTree" /></label>
  <label>StepNum <input type="text" name="StepNum" /></label>
  <label>IsGetFormsByOut <input type="text" name="IsGetFormsByOut" /></label>
  <label>CallFormChooseTitle <input type="text" name="CallFormChooseTitle" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>SetResultFormIds <input type="text" name="SetResultFormIds" /></label>
</div>
