<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptChart" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DataInuptChartModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptChartModel, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="RowDirDataIsAxis" /> RowDirDataIsAxis</label>
  <label><input type="checkbox" name="NoRowDirDataIsAxis" /> NoRowDirDataIsAxis</label>
  <input type="button" command="ok" value="ok" />
</div>
