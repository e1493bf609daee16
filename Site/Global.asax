<%@ Application Inherits="CaltaFen.ROL.WebService.Global" Language="C#" %>
