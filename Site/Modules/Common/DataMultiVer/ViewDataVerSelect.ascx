<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebDataSetControl ID="wdsDataVersionList" runat="server" ModelName="DataVersionListDSModel" ModelType="CaltaFen.ROL.Portal.Modules.Common.DataMultiVer.ViewDataVerSelect+DataVersionListDSModel, CaltaFen.ROL" />
