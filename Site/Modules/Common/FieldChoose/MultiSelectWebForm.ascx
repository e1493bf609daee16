<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.MultiSelectWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'MultiSelectWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.MultiSelectWebForm, CaltaFen.ROL'}}"></div>
