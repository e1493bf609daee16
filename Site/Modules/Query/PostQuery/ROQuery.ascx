<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<div id="guidepanel" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ROQueryModel',ModelType:'CaltaFen.ROL.Portal.Modules.PostQuery.ROQuery+ROQueryModel, CaltaFen.ROL'}}"></div>
<rol:WebFormControl ID="Global" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PostQuery.PostQueryGlobal, CaltaFen.ROL" />
<rol:WebPanelContainerControl ID="Workspace" ModelName="Workspace" runat="server" ModelType="CaltaFen.ROL.UI.QueryPanel.Workspace.QueryWorkspace, CaltaFen.ROL" />
