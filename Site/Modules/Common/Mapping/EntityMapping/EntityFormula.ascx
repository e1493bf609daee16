<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityFormula" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'EntityFormulaModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.Mapping.EntityFormulaModel, CaltaFen.ROL'}}"></div>
