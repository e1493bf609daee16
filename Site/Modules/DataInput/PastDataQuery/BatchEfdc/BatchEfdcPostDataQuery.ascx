<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcPostDataQuery" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="TabTreeDS" runat="server" ModelName="ParamTreeDS" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcPostDataQuery+ParaTreeDSModel, CaltaFen.ROL" />
<div id="TabTreeDiv" runat="server"></div>
<rol:TreeControl ID="TabTree" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcPostDataQuery+TATreeModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'BatchEfdcPostDataQueryModel',ModelType:'CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc.BatchEfdcPostDataQuery+BatchEfdcPostDataQueryModel, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="AdjustPeriod" /> AdjustPeriod</label>
</div>
