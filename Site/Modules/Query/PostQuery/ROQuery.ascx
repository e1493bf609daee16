<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery" %>
<div id="guidepanel" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebToolbarOldModel" opt="{options:{ModelName:'QueryToolbar',ModelType:'CaltaFen.ROL.UI.QueryPanel.Toolbar.QueryToolbar, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'ConditionTree',ModelType:'CaltaFen.ROL.UI.QueryPanel.Condition.ConditionTree, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Data.IWebDataSetModel" opt="{options:{ModelName:'ConditionTreeDS',ModelType:'CaltaFen.ROL.UI.QueryPanel.Condition.ConditionTreeDS, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ROQueryModel',ModelType:'CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery+ROQueryModel, CaltaFen.ROL'}}"></div>
