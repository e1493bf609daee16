<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaBuildCtrl" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<%@ Register Src="FormulaInfoWebForm.ascx" TagName="FormulaInfoWebForm" TagPrefix="uc" %>
<%@ Register Src="PeriodChooseWebForm.ascx" TagName="PeriodChooseWebForm" TagPrefix="uc" %>
<%@ Register Src="ShowDesStyleWebForm.ascx" TagName="ShowDesStyleWebForm" TagPrefix="uc" %>
<%@ Register Src="FormWebTab.ascx" TagName="FormWebTab" TagPrefix="uc" %>
<%@ Register Src="FormulaFieldTree.ascx" TagName="FormulaFieldTree" TagPrefix="uc" %>
<%@ Register Src="FormulaWebGrid.ascx" TagName="FormulaWebGrid" TagPrefix="uc" %>
<%@ Register Src="FormulaTree.ascx" TagName="FormulaTree" TagPrefix="uc" %>
<rol:WebWindowManager ID="WebWindowManager1" runat="server" />
<rol:WebDataSetControl ID="FormulaFieldTreeDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.FormulaFieldDataSet, CaltaFen.ROL" />
<rol:WebDataSetControl ID="OperationDataSet" runat="server" ModelType="CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.OperationDataSet, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaBuildWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaBuildWebForm, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="cbVerifyRight" /> cbVerifyRight</label>
  <label><input type="checkbox" name="CloseFormulaWindow" /> CloseFormulaWindow</label>
  <label>hideOrShowFieldTree <input type="text" name="hideOrShowFieldTree" /></label>
  <input type="button" command="onFormTreeSelect" value="onFormTreeSelect" />
  <input type="button" command="OnOK" value="OnOK" />
  <input type="button" command="OnCancel" value="OnCancel" />
</div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaOptionWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaOptionWebForm, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="cbFloatColSum" /> cbFloatColSum</label>
  <label>identifyFlag <input type="text" name="identifyFlag" /></label>
</div>
<uc:FormulaInfoWebForm ID="FormulaInfoWebForm1" runat="server" />
<uc:PeriodChooseWebForm ID="PeriodChooseWebForm1" runat="server" />
<uc:ShowDesStyleWebForm ID="ShowDesStyleWebForm2" runat="server" />
<uc:FormWebTab ID="FormWebTab2" runat="server" />
<uc:FormulaFieldTree ID="FormulaFieldTree1" runat="server" />
<uc:FormulaWebGrid ID="FormulaWebGrid1" runat="server" />
<uc:FormulaTree ID="FormulaTree2" runat="server" />
