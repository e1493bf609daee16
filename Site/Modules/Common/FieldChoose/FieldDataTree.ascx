<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.FieldChoose.FieldDataTree" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTreeModel" opt="{options:{ModelName:'FieldDataTree',ModelType:'CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldDataTree, CaltaFen.ROL'}}"></div>
