<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormsSelect" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="SplitForms" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.SplitFormsSelect+SplitFormsModel, CaltaFen.ROL">
  <input type="button" command="CheckAll" value="CheckAll" />
  <input type="button" command="ClearCheck" value="ClearCheck" />
  <input type="button" command="CheckOne" value="CheckOne" />
</rol:WebFormControl>
