<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityFormula" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EntityFormulaModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityFormulaModel, CaltaFen.ROL'}}">
  <label>TaskId <input type="text" name="TaskId" /></label>
  <label><input type="checkbox" name="IsOverWrite" /> IsOverWrite</label>
  <label>PeriodInfo <input type="text" name="PeriodInfo" /></label>
  <input type="button" command="OnOk" value="OnOk" />
  <input type="button" command="PopFormula" value="PopFormula" />
</div>
