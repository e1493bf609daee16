<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.DataImportExport.LogInfoModel.LogInfo" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebLogInfoForm1" runat="server" ModelName="WebLogInfoForm" ModelType="CaltaFen.ROL.Portal.Modules.DataImportExport.LogInfoModel.LogInfo+WebFormModel, CaltaFen.ROL">
  <label>PeriodView <input type="text" name="PeriodView" /></label>
  <label>CacheGuid <input type="text" name="CacheGuid" /></label>
  <label>Title <input type="text" name="Title" /></label>
  <label>Description <input type="text" name="Description" /></label>
  <label>LogContent <input type="text" name="LogContent" /></label>
  <input type="button" command="Input_Export" value="Input_Export" />
  <input type="button" command="Cancel" value="Cancel" />
</rol:WebFormControl>
