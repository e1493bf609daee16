<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.Common.Idc.GetIdcString" %>
<span class="idcvalue"><%= SorceValue %></span><span class="idccode" style="color:<%= FontColor %>"><%= SorceResultCode %></span>
