<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJsUrl %>DataMultiVer.js"></script>
<rol:GridControl ID="FloatRegIncrmtDetailGrid" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail+FloatRegIncrmtDetailGridModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FloatRegIncrmtDetailModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.FloatRegIncrmtDetail+FloatRegIncrmtDetailModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label>MasterKeys <input type="text" name="MasterKeys" /></label>
  <label>DataAreaCode <input type="text" name="DataAreaCode" /></label>
  <label>FormId <input type="text" name="FormId" /></label>
  <label>FloatRegId <input type="text" name="FloatRegId" /></label>
  <label>DataVersionId <input type="text" name="DataVersionId" /></label>
  <label>DefaultSchemeId <input type="text" name="DefaultSchemeId" /></label>
  <input type="button" command="ExportFloatRegIncrmt" value="ExportFloatRegIncrmt" />
  <input type="button" command="LoadFloatRegIncrmtByPage" value="LoadFloatRegIncrmtByPage" />
</div>
<input type="button" id="CloseWindow" value="关闭" onclick="window.close();" />
