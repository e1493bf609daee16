<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebTabControl ID="multiWebTab" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+WebTabModel, CaltaFen.ROL" />
<rol:GridControl ID="FieldDataCompareGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+FieldDataCompareGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldDataCompareModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+FieldDataCompareModel, CaltaFen.ROL'}}"></div>
