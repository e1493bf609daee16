<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableTab" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SelectFormGroup',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose.SelectFormGroup, CaltaFen.ROL'}}">
  <label>selFormGroup <input type="text" name="selFormGroup" /></label>
  <input type="button" command="selChange" value="selChange" />
</div>
