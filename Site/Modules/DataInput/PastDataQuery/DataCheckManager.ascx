<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.PastDataQuery.DataCheckManager" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WizardManagerForm" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.PastDataQuery.WizardFormModel, CaltaFen.ROL">
  <label>AfterGetStepInfo <input type="text" name="AfterGetStepInfo" /></label>
  <label>EntityViewId <input type="text" name="EntityViewId" /></label>
  <label>EntityViewUrl <input type="text" name="EntityViewUrl" /></label>
  <input type="button" command="onNext" value="onNext" />
  <input type="button" command="OnInitNext" value="OnInitNext" />
  <input type="button" command="onCancel" value="onCancel" />
  <input type="button" command="ServerCheck" value="ServerCheck" />
</rol:WebFormControl>
<div id="periodTaskDiv" runat="server"></div>
<div id="entitytreeDiv" runat="server"></div>
