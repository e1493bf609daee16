<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.ExportOption" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ExportOptionForm',ModelType:'CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass.ExportOptionForm, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="cbImportBackGround" /> cbImportBackGround</label>
  <label><input type="checkbox" name="cbExportPrintLabel" /> cbExportPrintLabel</label>
  <label>ExportFileName <input type="text" name="ExportFileName" /></label>
  <label><input type="checkbox" name="cbExportEmptyTable" /> cbExportEmptyTable</label>
  <label><input type="checkbox" name="cbEnumExportMean" /> cbEnumExportMean</label>
  <label><input type="checkbox" name="cbContainStyle" /> cbContainStyle</label>
  <label>FieldList <input type="text" name="FieldList" /></label>
  <label>FileType <input type="text" name="FileType" /></label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label>AmountUnitHtml <input type="text" name="AmountUnitHtml" /></label>
  <label>SelectedAmountUnit <input type="text" name="SelectedAmountUnit" /></label>
  <input type="button" command="AmountSelect" value="AmountSelect" />
</div>
