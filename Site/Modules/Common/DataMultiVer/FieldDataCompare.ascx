<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJsUrl %>DataMultiVer.js"></script>
<rol:WebTabControl ID="multiWebTab" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+WebTabModel, CaltaFen.ROL" />
<rol:GridControl ID="FieldDataCompareGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+FieldDataCompareGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldDataCompareModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FieldDataCompare+FieldDataCompareModel, CaltaFen.ROL'}}">
  <label>VersionIds <input type="text" name="VersionIds" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>DataAreaCode <input type="text" name="DataAreaCode" /></label>
  <label>MasterKeys <input type="text" name="MasterKeys" /></label>
  <label>FormId <input type="text" name="FormId" /></label>
</div>
