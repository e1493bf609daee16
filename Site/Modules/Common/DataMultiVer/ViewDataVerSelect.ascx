<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsDataVersionList" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect+DataVersionListDSModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ViewDataVerSelectModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect+ViewDataVerSelectModel, CaltaFen.ROL'}}"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebTableModel" opt="{options:{ModelName:'DataVersionListModel',ModelType:'CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect+DataVersionListModel, CaltaFen.ROL'}}"></div>
