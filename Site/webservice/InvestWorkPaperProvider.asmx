<%@ WebService Language="C#" Class="CaltaFen.ROL.WebService.InvestWorkPaperProvider" %>
