<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.ShowDesStyleWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ShowStyleWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.ShowStyleWebForm, CaltaFen.ROL'}}">
  <label>selShowContext <input type="text" name="selShowContext" /></label>
  <label>selDesStyle <input type="text" name="selDesStyle" /></label>
  <label>selTask <input type="text" name="selTask" /></label>
  <input type="button" command="TaskChange" value="TaskChange" />
</div>
