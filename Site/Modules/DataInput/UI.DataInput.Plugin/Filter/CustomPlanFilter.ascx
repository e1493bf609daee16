<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomPlanFilter" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="CustomPlanFilterFormId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomPlanFilter+CustomPlanFilterFormModel, CaltaFen.ROL">
  <label>CurRegionId <input type="text" name="CurRegionId" /></label>
</rol:WebFormControl>
<rol:WebToolbarControl ID="CustomPlanFilterToolbarId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomPlanFilter+CustomPlanFilterToolbarModel, CaltaFen.ROL" />
<rol:GridControl ID="CustomPlanFilterGridId" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CustomPlanFilter+CustomPlanFilterGridModel, CaltaFen.ROL" />
