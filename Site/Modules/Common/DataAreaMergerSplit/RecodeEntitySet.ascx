<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.RecodeEntitySet" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<script type="text/javascript" src="<%= BaseJsUrl %>/DataAreaMergerSplit.js"></script>
<rol:WebFormControl ID="RecodeEntity" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.RecodeEntitySet+RecodeEntityModel, CaltaFen.ROL">
  <label><input type="checkbox" name="GroupStyle" /> GroupStyle</label>
  <label>TxtPage <input type="text" name="TxtPage" /></label>
  <label>TotalRecordes <input type="text" name="TotalRecordes" /></label>
  <input type="button" command="Form" value="Form" />
  <input type="button" command="Document" value="Document" />
  <input type="button" command="AllNot" value="AllNot" />
  <input type="button" command="AllIn" value="AllIn" />
  <input type="button" command="ProcessContinue" value="ProcessContinue" />
  <input type="button" command="ProcessCancel" value="ProcessCancel" />
  <input type="button" command="BtnFirst" value="BtnFirst" />
  <input type="button" command="BtnUp" value="BtnUp" />
  <input type="button" command="BtnNext" value="BtnNext" />
  <input type="button" command="BtnEnd" value="BtnEnd" />
  <input type="button" command="BtnGo" value="BtnGo" />
</rol:WebFormControl>
