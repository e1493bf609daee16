<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldShowDesForm" %>
<script type="text/javascript" src="<%= ShowDesJsUrl %>"></script>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldTableShowForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldTableShowForm, CaltaFen.ROL'}}">
  <input type="button" command="ExchangeSelTask" value="ExchangeSelTask" />
</div>
