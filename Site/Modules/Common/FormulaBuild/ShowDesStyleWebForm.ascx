<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.ShowDesStyleWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ShowStyleWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.ShowStyleWebForm, CaltaFen.ROL'}}">
  <input type="button" command="TaskChange" value="TaskChange" />
</div>
