<%@ WebHandler Language="C#" Class="CaltaFen.ROL.Portal.Modules.Wizard.DownLoad" %>
