<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldChooseGridTable" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:GridControl ID="FieldChooseGridTables" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldChooseTable, CaltaFen.ROL" />
