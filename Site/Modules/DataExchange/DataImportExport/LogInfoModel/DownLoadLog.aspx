<%@ Page Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.LogInfoModel.DownLoadLog" %>
