<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaFieldTree" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaFieldForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaFieldForm, CaltaFen.ROL'}}">
  <label>FirstSelectFieldId <input type="text" name="FirstSelectFieldId" /></label>
  <label><input type="checkbox" name="ShowAllChild" /> ShowAllChild</label>
  <input type="button" command="GetEnumId" value="GetEnumId" />
  <input type="button" command="FG" value="FG" />
  <input type="button" command="TD" value="TD" />
</div>
