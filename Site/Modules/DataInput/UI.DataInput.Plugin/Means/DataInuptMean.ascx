<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptMean" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'DataInuptMeanModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataInput.Plugin.DataInuptMeanModel, CaltaFen.ROL'}}">
  <label>MaxValue <input type="text" name="MaxValue" /></label>
  <label>MinValue <input type="text" name="MinValue" /></label>
  <label>MeanValue <input type="text" name="MeanValue" /></label>
  <label>TotalValue <input type="text" name="TotalValue" /></label>
  <label>CountValue <input type="text" name="CountValue" /></label>
</div>
