<%@ Page Language="C#" Inherits="Portal.API.PortalPage" %>
