<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect.TaskSelectManager" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="TaskSelectManagerTreeDataSet" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect.TaskSelectManager+TaskSelectManagerDsModel, CaltaFen.ROL" />
<rol:TreeControl ID="TaskSelectManagerTree" runat="server" ModelType="CaltaFen.ROL.UI.Controls.TreeModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TaskSelectManagerModel',ModelType:'CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect.TaskSelectManager+TaskSelectManagerModel, CaltaFen.ROL'}}">
  <input type="button" command="TaskSelectManagerTreeSelect" value="TaskSelectManagerTreeSelect" />
  <input type="button" command="TaskSelectOperateConfirm" value="TaskSelectOperateConfirm" />
</div>
