<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.PickUpFinanceProcess" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="FinanceProcess" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.PickUpFinanceProcess+FinanceProcessModel, CaltaFen.ROL">
  <input type="button" command="ProcessCancle" value="ProcessCancle" />
</rol:WebFormControl>
