<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.PeriodChooseWebForm" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'PeriodWebForm',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.PeriodWebForm, CaltaFen.ROL'}}"></div>
