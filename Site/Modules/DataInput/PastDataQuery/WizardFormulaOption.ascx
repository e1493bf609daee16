<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.WizardFormulaOption" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="TabTreeDS" runat="server" ModelName="ParamTreeDS" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.WizardFormulaOption+ParaTreeDSModel, CaltaFen.ROL" />
<div id="TabTreeDiv" runat="server"></div>
<rol:TreeControl ID="TabTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.WizardFormulaOption+TATreeModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'WizardFormulaOptionsModel',ModelType:'CaltaFen.ROL.Portal.Modules.PastDataQuery.WizardFormulaOption+WizardFormulaOptionsModel, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="ContainerDoc" /> ContainerDoc</label>
  <label><input type="checkbox" name="AdjustPeriod" /> AdjustPeriod</label>
  <label><input type="checkbox" name="BestrowData" /> BestrowData</label>
  <input type="button" command="Save" value="Save" />
</div>
