<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.CommentInput" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebToolbarControl ID="ToolSelect" runat="server" ModelType="CaltaFen.ROL.Workflow.Report.Comment.ToolSelectTBarModel, CaltaFen.ROL" />
