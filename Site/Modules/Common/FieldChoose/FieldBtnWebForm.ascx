<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldBtnWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'FieldBtnWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldBtnWebForm, CaltaFen.ROL'}}"></div>
