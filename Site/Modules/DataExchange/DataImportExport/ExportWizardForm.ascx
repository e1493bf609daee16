<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.ExportWizardForm" %>
<div id="periodTaskDiv" runat="server"></div>
<div id="entitytreeDiv" runat="server"></div>
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ExportWizardFormModel',ModelType:'CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass.ExportWizardFormModel, CaltaFen.ROL'}}">
  <label>AfterGetStepInfo <input type="text" name="AfterGetStepInfo" /></label>
  <label>EntityViewUrl <input type="text" name="EntityViewUrl" /></label>
  <label>EntityViewId <input type="text" name="EntityViewId" /></label>
  <input type="button" command="onNext" value="onNext" />
  <input type="button" command="OnInitNext" value="OnInitNext" />
  <input type="button" command="onDefaultExec" value="onDefaultExec" />
  <input type="button" command="onCancel" value="onCancel" />
  <input type="button" command="ServerCheck" value="ServerCheck" />
</div>
