<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlExcuteTask" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="ParamWin" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.EtlExcuteTask+FormModel, CaltaFen.ROL">
  <input type="button" command="Insert" value="Insert" />
</rol:WebFormControl>
