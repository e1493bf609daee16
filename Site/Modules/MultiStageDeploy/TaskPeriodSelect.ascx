<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.MultiStageDeploy.TaskPeriodSelect" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'TaskPeriodSelectModel',ModelType:'CaltaFen.ROL.Portal.Modules.MultiStageDeploy.TaskPeriodSelect+TaskPeriodSelectModel, CaltaFen.ROL'}}"></div>
