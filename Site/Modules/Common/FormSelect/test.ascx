<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.FormSelect.test" %>
<%@ Register Src="FormSelectForPage.ascx" TagName="FormSelectForPage" TagPrefix="uc" %>
<uc:FormSelectForPage ID="FormSelectForPage1" runat="server" />
