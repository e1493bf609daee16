<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Mapping.Tab.TabChoose" %>
<div entry="CaltaFen.ROL.UI.Controls.IWebTabModel" opt="{options:{ModelName:'TabChooseModel',ModelType:'CaltaFen.ROL.UI.Common.Mapping.Tab.TabChooseModel, CaltaFen.ROL'}}"></div>
