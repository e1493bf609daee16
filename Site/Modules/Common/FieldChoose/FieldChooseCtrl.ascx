<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldChooseCtrl" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<%@ Register Src="FieldTreeSelect.ascx" TagName="FieldTreeSelect" TagPrefix="uc" %>
<%@ Register Src="FieldTableTab.ascx" TagName="FieldTableTab" TagPrefix="uc" %>
<%@ Register Src="FieldTableGrid.ascx" TagName="FieldTableGrid" TagPrefix="uc" %>
<%@ Register Src="FieldShowDesForm.ascx" TagName="FieldShowDesForm" TagPrefix="uc" %>
<%@ Register Src="FieldChooseGridTable.ascx" TagName="FieldChooseGridTable" TagPrefix="uc" %>
<%@ Register Src="FieldBtnWebForm.ascx" TagName="FieldBtnWebForm" TagPrefix="uc" %>
<rol:WebDataSetControl ID="FieldDataTreeDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.FieldDataTreeDataSet, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldChooseForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChooseForm, CaltaFen.ROL'}}">
  <label>SetFormTabIndex <input type="text" name="SetFormTabIndex" /></label>
  <label>FieldChooseType <input type="text" name="FieldChooseType" /></label>
  <label><input type="checkbox" name="ResultIsDataLinkField" /> ResultIsDataLinkField</label>
  <label>DesignatedFieldType <input type="text" name="DesignatedFieldType" /></label>
  <label>NotDesignatedFieldType <input type="text" name="NotDesignatedFieldType" /></label>
  <label>AutoCalCellChooseType <input type="text" name="AutoCalCellChooseType" /></label>
  <label>HideOrShowFieldTree <input type="text" name="HideOrShowFieldTree" /></label>
  <label>EnumFieldChooseType <input type="text" name="EnumFieldChooseType" /></label>
  <label>EnumDatalinkChooseType <input type="text" name="EnumDatalinkChooseType" /></label>
  <label>EnumSurveyTopicChooseType <input type="text" name="EnumSurveyTopicChooseType" /></label>
  <label><input type="checkbox" name="CanChooseAllItem" /> CanChooseAllItem</label>
  <label><input type="checkbox" name="IsTryFormulaToField" /> IsTryFormulaToField</label>
  <label><input type="checkbox" name="FieldIsCanCommon" /> FieldIsCanCommon</label>
  <label><input type="checkbox" name="IsEnableAddRowBtn" /> IsEnableAddRowBtn</label>
  <label><input type="checkbox" name="IsEnableFormulaEditBtn" /> IsEnableFormulaEditBtn</label>
  <label>IsHaveValue <input type="text" name="IsHaveValue" /></label>
  <input type="button" command="onOk" value="onOk" />
  <input type="button" command="onCancel" value="onCancel" />
  <input type="button" command="onFormTreeSelect" value="onFormTreeSelect" />
  <input type="button" command="SetFormular" value="SetFormular" />
</div>
<uc:FieldTreeSelect ID="FieldTreeSelect1" runat="server" />
<uc:FieldTableTab ID="FieldTableTab1" runat="server" />
<uc:FieldTableGrid ID="FieldTableGrid1" runat="server" />
<uc:FieldShowDesForm ID="FieldShowDesForm1" runat="server" />
<uc:FieldChooseGridTable ID="FieldChooseGridTable1" runat="server" />
<uc:FieldBtnWebForm ID="FieldBtnWebForm1" runat="server" />
