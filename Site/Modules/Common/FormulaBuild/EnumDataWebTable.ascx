<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.EnumDataWebTable" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTableModel" opt="{options:{ModelName:'EnumWebTable',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.EnumWebTable, CaltaFen.ROL'}}"></div>
