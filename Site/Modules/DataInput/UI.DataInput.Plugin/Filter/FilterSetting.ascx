<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.DataInput.Plugin.FilterSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<div id="FilterSettingDiv" runat="server"></div>
<rol:GridControl ID="FilterSettingGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.FilterSettingGridModel, CaltaFen.ROL" />
<rol:WebFormControl ID="FilterSettingFrm" runat="server" />
