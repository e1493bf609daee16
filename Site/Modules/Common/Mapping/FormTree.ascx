<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.FormTree" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="FormTreeDataSet" runat="server" ModelType="CaltaFen.ROL.UI.Common.FormSelect.FormTree.FormTreeDataSet, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormTreeFormModel',ModelType:'CaltaFen.ROL.UI.Common.FormSelect.FormTree.FormTreeFormModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
</div>
