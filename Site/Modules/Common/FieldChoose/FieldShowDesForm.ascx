<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldShowDesForm" %>
<script type="text/javascript" src="<%= ShowDesJsUrl %>"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldTableShowForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldTableShowForm, CaltaFen.ROL'}}">
  <select class="taskselect" style="display:none"></select>
  <label>selShowContext <input type="text" name="selShowContext" /></label>
  <label>selDesStyle <input type="text" name="selDesStyle" /></label>
  <input type="button" command="ExchangeSelTask" value="ExchangeSelTask" />
</div>
