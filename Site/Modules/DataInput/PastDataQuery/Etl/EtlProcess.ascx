<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlProcess" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="_EtlProcess" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlProcess+EtlProcessModel, CaltaFen.ROL">
  <input type="button" command="canceltask" value="canceltask" />
</rol:WebFormControl>
