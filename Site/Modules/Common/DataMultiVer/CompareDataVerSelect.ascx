<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.CompareDataVerSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJsUrl %>DataMultiVer.js"></script>
<rol:WebDataSetControl ID="wdsDataVersionList" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.CompareDataVerSelect+DataVersionListDSModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'CompareDataVerSelectModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.CompareDataVerSelect+CompareDataVerSelectModel, CaltaFen.ROL'}}">
  <label>EntityName <input type="text" name="EntityName" /></label>
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>DataAreaCode <input type="text" name="DataAreaCode" /></label>
  <label>MasterKeys <input type="text" name="MasterKeys" /></label>
  <input type="button" command="DataVersionCompare" value="DataVersionCompare" />
</div>
