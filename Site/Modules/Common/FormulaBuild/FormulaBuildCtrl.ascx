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
<rol:WebDataSetControl ID="FormulaFieldTreeDataSet" runat="server" ModelName="FormulaFieldDataSet" ModelType="CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.FormulaFieldDataSet, CaltaFen.ROL" />
<rol:WebDataSetControl ID="OperationDataSet" runat="server" ModelName="OperationDataSet" ModelType="CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet.OperationDataSet, CaltaFen.ROL" />
<uc:FormulaInfoWebForm ID="FormulaInfoWebForm1" runat="server" />
<uc:PeriodChooseWebForm ID="PeriodChooseWebForm1" runat="server" />
<uc:ShowDesStyleWebForm ID="ShowDesStyleWebForm2" runat="server" />
<uc:FormWebTab ID="FormWebTab2" runat="server" />
<uc:FormulaFieldTree ID="FormulaFieldTree1" runat="server" />
<uc:FormulaWebGrid ID="FormulaWebGrid1" runat="server" />
<uc:FormulaTree ID="FormulaTree2" runat="server" />
