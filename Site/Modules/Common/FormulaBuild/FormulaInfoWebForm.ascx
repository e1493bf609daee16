<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormulaInfoWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FormulaInfoWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FormulaInfoWebForm, CaltaFen.ROL'}}">
  <label><input type="checkbox" name="SetIsMulti" /> SetIsMulti</label>
  <input type="button" command="OnDown" value="OnDown" />
  <input type="button" command="OnUp" value="OnUp" />
  <input type="button" command="ChangeTaskId" value="ChangeTaskId" />
</div>
