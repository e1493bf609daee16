<%@ Page Language="C#" Inherits="Portal.API.LoginPage" %>
