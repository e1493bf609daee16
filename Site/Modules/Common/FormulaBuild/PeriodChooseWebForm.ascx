<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.PeriodChooseWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'PeriodWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.PeriodWebForm, CaltaFen.ROL'}}">
  <label>YearMode <input type="text" name="YearMode" /></label>
  <label>txtYearPeriod <input type="text" name="txtYearPeriod" /></label>
  <label>MonthMode <input type="text" name="MonthMode" /></label>
  <label>txtMonthPeriod <input type="text" name="txtMonthPeriod" /></label>
  <label>UnitSelect <input type="text" name="UnitSelect" /></label>
</div>
