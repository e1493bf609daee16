<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.MappingTable" %>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'FormulaMappingGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FormulaMapping.FormulaMappingGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'FieldMappingGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FieldMapping.FieldMappingGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'FormMappingGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.FormMapping.FormMappingGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'EntityMappingGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.EntityMapping.EntityMappingGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'PeriodMappingGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.PeriodMapping.PeriodMappingGridModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.Grid.IGridModel" opt="{options:{ModelName:'MappingTableGridModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.MappingTableGridModel, CaltaFen.ROL'}}"></div>
