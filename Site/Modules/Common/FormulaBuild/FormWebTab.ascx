<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FormulaBuild.FormWebTab" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'SelectFormGroup',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose.SelectFormGroup, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTabModel" opt="{options:{ModelName:'TableGroupWebTab',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.TableGroupWebTab, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTabModel" opt="{options:{ModelName:'TableItemWebTab',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.TableItemWebTab, CaltaFen.ROL'}}"></div>
