<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebTabControl ID="multiWebTab" runat="server" ModelName="WebTabModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+WebTabModel, CaltaFen.ROL" />
<rol:GridControl ID="FieldDataCompareGrid" runat="server" ModelName="FieldDataCompareGridModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+FieldDataCompareGridModel, CaltaFen.ROL" />
