<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.QueryPanel.UI.GridBlockUserControl" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="Grid" runat="server" PassiveLoadData="true" ModelType="CaltaFen.ROL.UI.QueryPanel.Block.GridBlockModel, CaltaFen.ROL" />
