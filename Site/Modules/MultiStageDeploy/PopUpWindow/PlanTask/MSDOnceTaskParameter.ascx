<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask.MSDPlanTaskParameter" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="msdPlanTaskSynchGroupTreeDS" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask.MSDPlanTaskParameter+msdPlanTaskSynchGroupTreeDSModel, CaltaFen.ROL" />
<rol:WebFormControl ID="msdPlanTaskForm" runat="server" PassiveLoadData="true" ModelType="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask.MSDPlanTaskParameter+msdPlanTaskFormModel, CaltaFen.ROL">
  <label><input type="checkbox" name="HasError" /> HasError</label>
  <input type="button" command="GroupTreeSelect" value="GroupTreeSelect" />
  <input type="button" command="LoadTablePageData" value="LoadTablePageData" />
  <input type="button" command="SchemeSelect" value="SchemeSelect" />
</rol:WebFormControl>
<div id="divSynchronizationGroupTree" runat="server"></div>
<rol:TreeControl ID="msdPlanTaskSynchGroupTree" runat="server" />
