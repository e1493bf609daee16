<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.NetSpeed.NetSpeed" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'NetSpeedFormModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.NetSpeed.NetSpeed+NetSpeedFormModel, CaltaFen.ROL'}}"></div>
