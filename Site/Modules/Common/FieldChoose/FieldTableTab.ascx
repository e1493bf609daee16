<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldTableTab" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTabModel" opt="{options:{ModelName:'FieldTableItemTab',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldTableItemTab, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTabModel" opt="{options:{ModelName:'FieldTableGroupTab',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldTableGroupTab, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SelectFormGroup',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose.SelectFormGroup, CaltaFen.ROL'}}"></div>
