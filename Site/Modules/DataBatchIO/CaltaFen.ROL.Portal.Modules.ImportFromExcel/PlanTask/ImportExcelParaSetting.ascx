<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask.ImportExcelParaSetting" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebFormControl ID="WebFormControl1" runat="server" ModelType="CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask.ImportExcelParaSetting+ImportExcelParaSettingFormModel, CaltaFen.ROL">
  <label>SelectedTaskId <input type="text" name="SelectedTaskId" /></label>
  <label>SelectedDataAreaCode <input type="text" name="SelectedDataAreaCode" /></label>
  <label><input type="checkbox" name="AppendMode" /> AppendMode</label>
  <label>FtpIP <input type="text" name="FtpIP" /></label>
  <label>FtpPath <input type="text" name="FtpPath" /></label>
  <label>UserId <input type="text" name="UserId" /></label>
  <label>PassWord <input type="text" name="PassWord" /></label>
  <input type="button" command="TaskChange" value="TaskChange" />
  <input type="button" command="DataAreaChange" value="DataAreaChange" />
  <input type="button" command="Confirm" value="Confirm" />
</rol:WebFormControl>
