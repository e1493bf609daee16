<%@ Control Language="C#" AutoEventWireup="true" Inherits="CaltaFen.ROL.UI.Common.Log.ImportLogs" %>
<%@ Register Assembly="CaltaFen.ROL" Namespace="CaltaFen.ROL.UI.Controls.View" TagPrefix="rol" %>
<rol:WebTimerControl ID="WebTimerLog" runat="server" ModelType="CaltaFen.ROL.UI.Common.Log.ImportLogs+LogUpdateTimerModel, CaltaFen.ROL" />
<div entry="CaltaFen.ROL.UI.Controls.IWebFormModel" opt="{options:{ModelName:'ShowImportLogModel',ModelType:'CaltaFen.ROL.UI.Common.Log.ImportLogs+ShowImportLogModel, CaltaFen.ROL'}}">
  <label>User <input type="text" name="User" /></label>
  <label>OperStartTime <input type="text" name="OperStartTime" /></label>
  <label>OperLogInfos <input type="text" name="OperLogInfos" /></label>
  <label>OtherBtnTitle <input type="text" name="OtherBtnTitle" /></label>
  <label><input type="checkbox" name="OtherFileBtnDownEnable" /> OtherFileBtnDownEnable</label>
  <label><input type="checkbox" name="OtherFileBtnDownShow" /> OtherFileBtnDownShow</label>
  <label>LogBtnTitle <input type="text" name="LogBtnTitle" /></label>
  <label><input type="checkbox" name="LogBtnEnable" /> LogBtnEnable</label>
  <label><input type="checkbox" name="LogBtnShow" /> LogBtnShow</label>
  <label><input type="checkbox" name="IsReturnDefaultPage" /> IsReturnDefaultPage</label>
  <label>AlertMessage <input type="text" name="AlertMessage" /></label>
  <label>ReturnDefaultUrl <input type="text" name="ReturnDefaultUrl" /></label>
  <label>WindowLogInfoFlag <input type="text" name="WindowLogInfoFlag" /></label>
  <label>DownLoadFileUrl <input type="text" name="DownLoadFileUrl" /></label>
  <label>UrlKeyValues <input type="text" name="UrlKeyValues" /></label>
</div>
