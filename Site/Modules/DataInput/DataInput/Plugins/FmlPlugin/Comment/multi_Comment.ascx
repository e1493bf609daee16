<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.multi_Comment" %>
